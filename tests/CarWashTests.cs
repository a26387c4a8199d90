/*
 * Each test builds a new scene through Play, drives CarWash with the same steps the command line
 * takes, and checks its fields and the car's Rigidbody and position between steps. Every scene
 * opens with "0.1", five frames, so the scripts' Start has run before any zone is entered. The
 * engine state is static, so these tests depend on xUnit running the tests of one class one after
 * another, which it does by default.
 */
using UnityEngine;
using Xunit;

public class CarWashTests
{
    CarWashScene scene;
    CarWash wash => scene.wash;
    bool frozen => scene.car.GetComponent<Rigidbody>().isKinematic;
    Vector3 position => scene.car.transform.position;

    void Play(string level, bool env, params string[] steps)
    {
        scene = new CarWashScene(level, env);
        Steps(steps);
    }

    string Steps(params string[] steps)
    {
        string last = null;
        foreach (var step in steps)
        {
            last = scene.Step(step);
        }
        return last;
    }

    /// <summary>
    /// The shared path up to the rinse is: muddy the car, turn the station on, soap it, then wait
    /// 17 seconds (850 frames) before waterpoint. That is past the 16.1 seconds after soappoint at
    /// which the soap test finds the washed car near x = 9.
    /// </summary>
    void Rinse(string level, bool env)
    {
        Play(level, env, "0.1", "mudpoint", "Wash_station_On", "2.1", "soappoint", "17", "waterpoint");
    }

    [Fact]
    public void SceneStartCleansBodyAndPicksMainCamera()
    {
        Play("2", true);
        // Muddying the body by hand before the first frame makes the next assertion show that the
        // scene start itself put the clean texture back.
        wash.bodymaterial.mainTexture = wash.mudtexture;
        Steps("0.1");
        Assert.Same(wash.realtexture, wash.bodymaterial.mainTexture);
        Assert.Same(scene.main, wash.cam1);
        Assert.False(wash.cam2.enabled || wash.cam3.enabled);
    }

    [Fact]
    public void MudFountainTurnsOnAndOff()
    {
        Play("2", true, "0.1", "mud on");
        Assert.True(wash.mudfountain.activeSelf);
        Steps("mud off");
        Assert.False(wash.mudfountain.activeSelf);
    }

    [Fact]
    public void WashStationTurnsOnAndOff()
    {
        Play("2", true, "0.1", "mudpoint", "Wash_station_On");
        Assert.True(wash.wash_station.activeSelf && !wash.EnvOnOff.activeSelf);
        Steps("Wash_station_Off");
        Assert.False(wash.wash_station.activeSelf);
    }

    [Fact]
    public void MudpointMuddiesCarAndShowsWashHint()
    {
        Play("2", true, "0.1", "mudpoint");
        Assert.Same(wash.mudtexture, wash.bodymaterial.mainTexture);
        Assert.True(wash.soappoint.activeSelf && wash.Wash_stationOn.activeSelf && wash.gowash.activeSelf);
        Steps("2.1");
        Assert.False(wash.gowash.activeSelf);
        // Find ignores hidden objects, so this answer shows that no active zone of that name is
        // left after it was entered.
        Assert.StartsWith("no shown zone", Steps("mudpoint"));
    }

    [Fact]
    public void SoappointSoapsThenWashesCarForward()
    {
        Play("2", true, "0.1", "mudpoint", "2.1", "soappoint");
        Assert.Equal(wash.carpos.position, position);
        Assert.True(frozen && wash.cam2.enabled && !wash.cam1.enabled && !wash.rain.activeSelf);
        Steps("4.1");
        Assert.True(wash.bodymaterial.mainTexture == wash.soaptexture && !frozen);
        Steps("12");
        // The car starts at carpos (0, 0, 20), turned 90°, so forward motion runs along +x: after
        // the wash it sits near x = 9 with z unchanged.
        Assert.InRange(position.x, 8.9f, 9.1f);
        Assert.Equal(20, position.z, 3);
        Assert.True(wash.cam3.enabled && !wash.cam2.enabled);
        Assert.False(wash.LeftWater.activeSelf || wash.RightWater.activeSelf || wash.WaterUp.activeSelf);
    }

    [Fact]
    public void WaterpointRinsesThenHandsOffToGas()
    {
        Rinse("2", true);
        Assert.True(frozen);
        Steps("10.1");
        Assert.Same(wash.realtexture, wash.bodymaterial.mainTexture);
        Steps("15");
        Assert.Equal(wash.carpos1.position, position);
        Assert.True(wash.cam1.enabled && !wash.cam3.enabled);
        Assert.True(wash.EnvOnOff.activeSelf && wash.rain.activeSelf && wash.GoGasText.activeSelf);
    }

    [Fact]
    public void GaspointRefuelsThenShowsLevelHint()
    {
        Rinse("2", true);
        Steps("31.1", "gaspoint");
        Assert.True(wash.refuel.gameObject.activeSelf && frozen && !wash.controls.activeSelf);
        Steps("12.6");
        Assert.True(wash.refuel.fillAmount == 1 && !wash.refuel.gameObject.activeSelf && wash.controls.activeSelf);
        // Entering gaspoint again is refused once the tank is full, because the zone is no longer
        // shown.
        Assert.StartsWith("no shown zone", Steps("gaspoint"));
        Steps("0.9");
        Assert.True(wash.gopark.activeSelf && frozen && !wash.controls.activeSelf);
        Steps("6");
        Assert.True(!wash.gopark.activeSelf && wash.refuel.fillAmount == 0 && wash.controls.activeSelf && !frozen);
    }

    [Fact]
    public void LevelAndEnvPickTheirBranches()
    {
        // Level "1" with the environment off takes the other branches: gopark instead of GoGasText
        // after the rinse, and no rain.
        Rinse("1", false);
        Steps("25.1");
        Assert.True(wash.gopark.activeSelf && !wash.GoGasText.activeSelf && !wash.rain.activeSelf);
        Steps("6", "gaspoint", "13.5");
        Assert.True(wash.gotire.activeSelf && !wash.gopark.activeSelf);
    }

    [Fact]
    public void HiddenZoneChangesNothing()
    {
        Play("2", true, "0.1");
        Assert.StartsWith("no shown zone", Steps("soappoint"));
        Assert.True(wash.controls.activeSelf && wash.rain.activeSelf && !frozen);
    }
}
