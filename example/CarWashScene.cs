/*
 * Builds a fresh simulated scene, clearing the shared object list and clock first, then advances
 * it one text step at a time: a number runs that many seconds of frames and returns a State
 * report, and any other word sends OnTriggerEnter to the car with the collider of the active
 * object of that name. State lists the objects Props recorded that are active at the moment it is
 * called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of loading the car-wash scene: the objects that CarWash's fields and its
/// Find calls name, as the scene holds them at start, each set into the CarWash field of its name.
/// </summary>
public class CarWashScene
{
    public readonly GameObject car;
    public readonly CarWash wash;
    public readonly Camera main;
    readonly List<GameObject> props = new();

    public CarWashScene(string level, bool env)
    {
        Engine.NewScene();
        PlayerPrefs.SetString("Level", level);
        GamePlay.env = env;
        car = new GameObject("car");
        car.AddComponent<Rigidbody>();
        wash = car.AddComponent<CarWash>();
        main = new GameObject("main camera").AddComponent<Camera>();
        main.transform.parent = new GameObject("camera rig") { tag = "MainCamera" }.transform;
        wash.cam2 = new GameObject("wash camera").AddComponent<Camera>();
        wash.cam3 = new GameObject("top camera").AddComponent<Camera>();
        new GameObject("body") { tag = "body" };
        new GameObject("water set (1)").AddComponent<Animator>().enabled = false;
        new GameObject("water set (3)").AddComponent<Animator>().enabled = false;
        wash.realtexture = new Texture { name = "clean" };
        wash.mudtexture = new Texture { name = "mud" };
        wash.soaptexture = new Texture { name = "soap" };
        wash.bodymaterial = new Material();
        wash.carpos = Place("carpos", new Vector3(0, 0, 20), 90);
        wash.carpos1 = Place("carpos1", new Vector3(10, 0, 40), 180);
        wash.controls = new GameObject("controls");
        wash.refuel = Props(false, false, "fuel gauge").AddComponent<Image>();
        wash.refuel.fillAmount = 0;
        Props(true, false, "parkbar", "rain", "LeftWater", "RightWater", "WaterUp", "EnvOnOff");
        Props(false, false, "mudfountain", "wash_station", "water", "tirepoint", "gowash", "gopark", "GoGasText", "gotire");
        Props(true, true, "mud on", "mud off", "Wash_station_Off", "mudpoint", "washpoint");
        Props(false, true, "soappoint", "waterpoint", "cleanpoint", "gaspoint");
        // Props fills fields by exact object name, and Wash_stationOn differs from
        // Wash_station_On, so this field is set from the return value.
        wash.Wash_stationOn = Props(false, true, "Wash_station_On");
    }

    /// <summary>
    /// Example: "2.1" runs Math.Round(2.1 / 0.02) = 105 frames; the number test comes first, so a
    /// zone whose name parses as a number can't be entered.
    /// </summary>
    public string Step(string step)
    {
        if (float.TryParse(step, out float seconds))
        {
            Engine.Run(seconds);
            return State();
        }
        // Find sees active objects only, and props made without a collider give null here, so such
        // a name returns the message below and changes nothing, not even the clock.
        var zone = GameObject.Find(step)?.GetComponent<Collider>();
        if (zone == null)
        {
            return "no shown zone named " + step;
        }
        car.SendMessage("OnTriggerEnter", zone);
        return "entered " + step;
    }

    string State()
    {
        var cameras = new[] { main, wash.cam2, wash.cam3 }.Where(c => c.enabled).Select(c => c.gameObject.name);
        return $"{Time.time:F2}s body={wash.bodymaterial.mainTexture?.name} cameras={string.Join("+", cameras)}"
            + $" gauge={wash.refuel.fillAmount:F2} frozen={car.GetComponent<Rigidbody>().isKinematic}"
            + $" at={car.transform.position} controls={wash.controls.activeSelf}"
            + $" shown: {string.Join(", ", props.Where(p => p.activeSelf).Select(p => p.name))}";
    }

    Transform Place(string name, Vector3 position, float turn)
    {
        var place = new GameObject(name).transform;
        place.position = position;
        // Example: a turn of 90 about y rotates Vector3.forward (0, 0, 1) to (1, 0, 0) in the
        // stub's quaternion product, so forward from carpos is +x.
        place.rotation = Quaternion.AngleAxis(turn, new Vector3(0, 1, 0));
        return place;
    }

    /// <summary>
    /// shown sets whether the objects start active, and zone whether they get a Collider that Step
    /// can enter; the object of the last name is returned.
    /// </summary>
    GameObject Props(bool shown, bool zone, params string[] names)
    {
        foreach (var name in names)
        {
            props.Add(new GameObject(name));
            props.Last().SetActive(shown);
            if (zone)
            {
                props.Last().AddComponent<Collider>();
            }
            typeof(CarWash).GetField(name)?.SetValue(wash, props.Last());
        }
        return props.Last();
    }
}
