/*
 * Runs a scripted car-wash and refuel sequence for the car this script sits on, driven by trigger
 * zones named in the scene. OnTriggerEnter reacts to each zone by toggling scene objects and
 * starting timed coroutines: mud, then soap, then rinse, then a wait before the car is moved on to
 * fuel, then refuelling and a level-dependent prompt. The coroutines share the body material, the
 * three cameras, the controls panel and the Rigidbody's isKinematic flag, which freezes the car
 * during each scripted stage and frees it afterwards. Update watches two flags, isrefueling and
 * iswashed, to advance the refuel gauge and start the wash stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarWash : MonoBehaviour
{
    public GameObject parkbar,rain,mudfountain, mudpoint, wash_station;
    public Image refuel;
    public Camera cam2;//洗车镜头2
    public Camera cam1;//默认镜头
    public Camera cam3;//顶视镜头
    public GameObject CarBody;
    public Material bodymaterial, realmaterial,soapmatrial;//三种材质
    public Texture mudtexture, realtexture, soaptexture;
    public GameObject water;//洗车喷水
    public GameObject controls;//操作界面
    public GameObject park, tirepoint,gowash,gopark,gaspoint,GoGasText;
    /// <summary>
    /// Set true at the end of soap and cleared by wash after its 12-second wait.
    /// </summary>
    public bool iswashed;//判断是否完成洗车
    bool isrefueling;
    public GameObject waterpoint, soappoint, cleanpoint;
    public Transform carpos, carpos1;
    bool iswash2;
    public float camposition = 10f;
    public GameObject LeftWater, RightWater, WaterUp,EnvOnOff,Wash_stationOn,gotire;

    void Start()
    {
        // The mud and soap stages swap this material's texture, so the car starts with the clean
        // texture.
        bodymaterial.mainTexture = realtexture;
        iswash2 = false;
        CarBody = GameObject.FindWithTag("body");
        // Replaces any inspector value with the first camera on the MainCamera-tagged object or
        // its children.
        cam1 = GameObject.FindWithTag("MainCamera").GetComponentInChildren<Camera>();
        cam2.enabled = false;
        cam3.enabled = false;
    }

    void Update()
    {
        if (isrefueling)
        {
            // Image.fillAmount is clamped to 0..1, so from empty the gauge reaches exactly 1 after
            // 1 / 0.08 = 12.5 seconds, which lets the equality test below succeed.
            refuel.fillAmount = refuel.fillAmount + 0.08f * Time.deltaTime;
        }
        // This block runs once, on the frame that refuelling fills the gauge.
        if (isrefueling && refuel.fillAmount == 1)
        {
            isrefueling = false;
            controls.SetActive(true);
            refuel.gameObject.SetActive(false);
            GetComponent<Rigidbody>().isKinematic = false;
        }
        // Every frame that iswashed stays true starts another wash coroutine; the first to finish
        // its 12-second wait clears the flag, which stops further starts.
        if (iswashed)
        {
            StartCoroutine(wash());
        }
        if (iswash2)
        {
            StopCoroutine(wait2());
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Each name check is independent, so a trigger matches at most the one block with its
        // name.
        if (other.gameObject.name == "mud on")
        {
            mudfountain.SetActive(true);
        }
        if (other.gameObject.name == "mud off")
        {
            mudfountain.SetActive(false);
        }
        if (other.gameObject.name == "Wash_station_On")
        {
            wash_station.SetActive(true);
            EnvOnOff.SetActive(false);
        }
        if (other.gameObject.name == "Wash_station_Off")
        {
            wash_station.SetActive(false);
        }
        // Entering the mud zone dirties the car, shows the soap zone and starts the go-wash
        // prompt.
        if (other.gameObject.name == "mudpoint")
        {
            soappoint.SetActive(true);
            bodymaterial.mainTexture = mudtexture;
            Wash_stationOn.SetActive(true);
            StartCoroutine(gwash());
        }
        if (other.gameObject.name == "soappoint")
        {
            rain.SetActive(false);
            waterpoint.SetActive(true);
            soappoint.SetActive(false);
            controls.SetActive(false);
            // Snaps the car onto the carpos marker so the scripted soap stage starts from a fixed
            // pose.
            gameObject.transform.position = carpos.position;
            gameObject.transform.rotation = carpos.rotation;
            StartCoroutine(soap());
        }
        if (other.gameObject.name == "washpoint")
        {

        }
        // Rinse zone: reveals the fuel and clean zones and starts wait, which later hands off to
        // gogas.
        if (other.gameObject.name == "waterpoint")
        {
            water.SetActive(false);
            gaspoint.SetActive(true);
            cleanpoint.SetActive(true);
            StartCoroutine(wait());
            soappoint.SetActive(false);
            waterpoint.SetActive(false);
        }
        if (other.gameObject.name == "cleanpoint")
        {
            cleanpoint.SetActive(false);
        }
        if (other.gameObject.name == "gaspoint")
        {
            refuel.gameObject.SetActive(true);
            isrefueling = true;
            // Freezes the car while the gauge fills; Update unfreezes it when the gauge reaches 1,
            // and gpark runs alongside on its own timer.
            GetComponent<Rigidbody>().isKinematic = true;
            tirepoint.SetActive(true);
            controls.SetActive(false);
            StartCoroutine(gpark());
            gaspoint.SetActive(false);
        }
    }

    /// <summary>
    /// Holds the car for 10 seconds while the rinse animator plays, then restores the clean texture
    /// and starts gogas.
    /// </summary>
    IEnumerator wait()
    {
        GameObject.Find("water set (1)").GetComponent<Animator>().enabled = true;
        controls.SetActive(false);
        GetComponent<Rigidbody>().isKinematic = true; 
        yield return new WaitForSeconds(10);
        GameObject.Find("water set (1)").GetComponent<Animator>().enabled = false;
        bodymaterial.mainTexture = realtexture;
        GetComponent<Rigidbody>().isKinematic = false;  
        StartCoroutine(gogas());
    }

    IEnumerator wash()
    {
        // Runs once per coroutine start, before the wait, so each start nudges the car forward by
        // one frame's step.
        transform.Translate(Vector3.forward * Time.deltaTime * 0.75f);
        yield return new WaitForSeconds(12f);
        WaterUp.SetActive(false);
        RightWater.SetActive(false);
        LeftWater.SetActive(false);
        // Switches from the wash camera to the top view; gogas later returns to cam1.
        cam3.enabled = true;
        cam2.enabled = false;
        iswashed = false;
    }

    IEnumerator gwash()
    {
        gowash.SetActive(true);
        mudpoint.SetActive(false);
        yield return new WaitForSeconds(2f);
        GetComponent<Rigidbody>().isKinematic = false;
        gowash.SetActive(false);
    }

    IEnumerator gpark()
    {
        // Level is read as a string and parsed to an int; level 2 shows the gopark prompt, any
        // other number the gotire prompt.
        if(int.Parse(PlayerPrefs.GetString("Level"))==2)
        {
            // 13 seconds outlasts the 12.5-second fill, so the gauge is already full before its
            // prompt appears.
            yield return new WaitForSeconds(13f);
            parkbar.SetActive(false);
            gopark.SetActive(true);
            controls.SetActive(false);
            GetComponent<Rigidbody>().isKinematic = true;
            yield return new WaitForSeconds(6f);
            gopark.SetActive(false);
            // Empties the gauge so a later refuel starts from zero.
            refuel.fillAmount = 0;
            controls.SetActive(true);
            GetComponent<Rigidbody>().isKinematic = false;
        }
        else
        {
            yield return new WaitForSeconds(13f);
            parkbar.SetActive(false);
            gotire.SetActive(true);
            controls.SetActive(false);
            GetComponent<Rigidbody>().isKinematic = true;
            yield return new WaitForSeconds(6f);
            gotire.SetActive(false);
            refuel.fillAmount = 0;
            controls.SetActive(true);
            GetComponent<Rigidbody>().isKinematic = false;
        }
    }

    IEnumerator gogas()
    {
        yield return new WaitForSeconds(15f);
        iswash2 = false;
        // Moves the car to the carpos1 marker, restores rain if GamePlay.env is set, and returns
        // to the default camera.
        if (GamePlay.env == true)
        {
            rain.SetActive(true);
        }
        gameObject.transform.position = carpos1.position;
        gameObject.transform.rotation = carpos1.rotation;
        GetComponent<Rigidbody>().isKinematic = true;
        EnvOnOff.SetActive(true);
        cam3.enabled = false;
        cam1.enabled = true;  
        // Here Level is compared as a string: "1" shows the park prompt, anything else the
        // go-to-fuel text.
        if(PlayerPrefs.GetString("Level")=="1")
        {
            gopark.SetActive(true);
            yield return new WaitForSeconds(6f);
            gopark.SetActive(false);
            controls.SetActive(true);
            GetComponent<Rigidbody>().isKinematic = false;
        }
        else
        {
            GoGasText.SetActive(true);
            yield return new WaitForSeconds(6f);
            GoGasText.SetActive(false);
            controls.SetActive(true);
            GetComponent<Rigidbody>().isKinematic = false;
        }      
    }

    /// <summary>
    /// Plays the soap spray for 4 seconds under the wash camera, applies the soap texture, then
    /// sets iswashed so Update begins the wash stage.
    /// </summary>
    IEnumerator soap()
    {
        water.SetActive(true);
        cam1.enabled = false;
        cam2.enabled = true;        
        GetComponent<Rigidbody>().isKinematic = true;
        GameObject.Find("water set (3)").GetComponent<Animator>().enabled = true;
        yield return new WaitForSeconds(4);
        water.SetActive(false);
        bodymaterial.mainTexture = soaptexture;       
        GameObject.Find("water set (3)").GetComponent<Animator>().enabled = false;
        iswashed = true;
        GetComponent<Rigidbody>().isKinematic = false; 
    }

    IEnumerator wait2()
    {
        // Moves the car forward once, then re-enables the controls after 3 seconds.
        transform.Translate(Vector3.forward * Time.deltaTime * 1.5f);
        yield return new WaitForSeconds(3f);
        controls.SetActive(true);
    }
}
