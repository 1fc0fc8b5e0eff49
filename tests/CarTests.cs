/*
 * The constructor builds the race scene with Race, and xUnit runs it anew for each test; it also
 * keeps the car's CarDriftCalc as d. Tests set the car's velocity, position, inputs or private
 * fields, step frames through Engine, and assert on drift score and multiplier, wrong-way state,
 * braking, cameras, lights, controls and layout spacing.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class CarTests : RaceScene
{
    CarDriftCalc d;

    public CarTests()
    {
        Race();
        d = Car<CarDriftCalc>();
    }

    /// <summary>
    /// Sets the velocity once and runs Round(seconds · 60) frames, so 1 s is 60 frames and .02 s is
    /// one (1.2 rounded).
    /// </summary>
    void Slide(float x, float z, float seconds)
    {
        Car<Rigidbody>().velocity = new Vector3(x, 0, z);
        Engine.Run(seconds);
    }

    [Fact]
    public void DriftScoresUntilFourSecondsWithoutAngle()
    {
        // A one-second sideways slide is 60 frames, and the test expects one point per frame.
        Slide(5, 10, 1);
        Assert.Equal(60, d.score);
        Assert.Equal(60, GameData.Data.collectData.maxDriftScore);
        d.multipiler = 3;
        // Straight ahead for 3.9 s (234 frames), the drift still holds. Another 0.2 s (12 frames,
        // 246 in all) passes four seconds, and the drift is expected to end with the multiplier
        // back at 1.
        Slide(0, 10, 3.9f);
        Assert.True(d.inDrift);
        Assert.Equal(3, GameData.Data.collectDataPerDay.maxDriftMultiply);
        Slide(0, 10, 0.2f);
        Assert.False(d.inDrift);
        Assert.Equal(1, d.multipiler);
        // At (2, 4), the heading of (5, 10) at under half the speed, the drift is expected to be
        // on after 120 frames and off after 132.
        Slide(5, 10, 0.1f);
        Slide(2, 4, 1.9f);
        Assert.True(d.inDrift);
        Slide(2, 4, 0.2f);
        Assert.False(d.inDrift);
        Car<Drivetrain>().gear = 1;
        Slide(5, 10, 1);
        Assert.Equal(66, d.score);
    }

    [Fact]
    public void ASwingOverThirtyDegreesRaisesTheMultiplier()
    {
        Slide(5, 10, .02f);
        Slide(-5, 10, .02f);
        Slide(10, 10, .02f);
        Assert.Equal(1, d.multipiler);
        Slide(-10, 10, .02f);
        Assert.Equal(2, d.multipiler);
        Assert.Equal(5, d.score);
    }

    void Away(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            gc.car.transform.position += Vector3.forward;
            Engine.Step();
        }
    }

    [Fact]
    public void HeadingAwayFlagsWrongWayThenRespawns()
    {
        // The car moves one unit along +z per frame. Counting frames in total, it is not wrong way
        // at 55, wrong way at 65 and still at 175, and at 185 the flag clears and respawnFade is
        // active.
        Away(55);
        Assert.False(d.wrongWay);
        Away(10);
        Assert.True(d.wrongWay);
        Away(110);
        Assert.True(d.wrongWay);
        Away(10);
        Assert.False(d.wrongWay);
        Assert.True(gc.respawnFade.gameObject.activeSelf);
    }

    [Fact]
    public void FasterThanTheGateSpeedBrakes()
    {
        AxisCarController axis = Car<AxisCarController>();
        lc.currentCheckpointSpeed = 50;
        // 75 / 3.6 is 75 km/h in metres per second (about 20.8). One frame at that speed against a
        // checkpoint speed of 50 is expected to give a brake input of 0.5.
        Slide(0, 75 / 3.6f, .02f);
        Assert.Equal(0.5f, axis.brakeInput, 3);
        // Cleared by hand so the next assertion shows that 100 along z against 15 sets no brake,
        // not a value left from before.
        axis.brakeInput = 0;
        lc.currentCheckpointSpeed = 15;
        Slide(0, 100, .02f);
        Assert.Equal(0, axis.brakeInput);
    }

    void Hit(float speed)
    {
        // SendMessage calls OnCollisionEnter on every MonoBehaviour of the car, with the hit speed
        // along z.
        gc.car.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, speed) });
    }

    [Fact]
    public void AHardHitLosesTheDrift()
    {
        gc.car.AddComponent<CarCollider>();
        d.multipiler = 3;
        // A hit at 5 keeps the multiplier and one at 6 resets it to 1. After that, 114 frames of
        // sliding score nothing and 12 more score again.
        Hit(5);
        Assert.Equal(3, d.multipiler);
        Hit(6);
        Assert.Equal(1, d.multipiler);
        Slide(5, 10, 1.9f);
        Assert.Equal(0, d.score);
        Slide(5, 10, 0.2f);
        Assert.True(d.score > 0);
    }

    /// <summary>
    /// Sets a private instance field by name. GetField returns null when the runtime type itself
    /// declares no such field, and SetValue on that null throws NullReferenceException.
    /// </summary>
    static void Set(object o, string field, object v)
    {
        o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, v);
    }

    [Fact]
    public void KSwitchesToTheNearestTracksideCamera()
    {
        GameObject main = new GameObject(), a = Hidden(), b = Hidden();
        a.transform.position = new Vector3(5, 1, 0);
        b.transform.position = new Vector3(-5, 1, 0);
        CameraManager m = Make<CameraManager>();
        Set(m, "mainCarCamera", main);
        Set(m, "trackCameras", new List<GameObject> { a, b });
        // Engine.Step clears keyDown when the frame ends, so each press lasts one frame.
        Input.keyDown = KeyCode.K;
        Engine.Step();
        Assert.True(main.activeSelf && m.trackCameraActived);
        Engine.Step();
        Assert.True(a.activeSelf && !b.activeSelf && !main.activeSelf);
        // From (-1, 1, 0), b at (-5, 1, 0) is 4 away and a at (5, 1, 0) is 6, so b is expected to
        // take over.
        gc.car.transform.position = new Vector3(-1, 1, 0);
        Engine.Step();
        Assert.True(b.activeSelf && !a.activeSelf);
        Input.keyDown = KeyCode.K;
        Engine.Run(.03f);
        Assert.True(main.activeSelf && !b.activeSelf);
        Input.keyDown = KeyCode.K;
        Engine.Run(.03f);
        Assert.True(b.activeSelf);
    }

    CarLight on, off;

    CarLight Light()
    {
        CarLight l = gc.car.AddComponent<CarLight>();
        l.rearLight = Hidden();
        l.frontLight = Hidden();
        l.rearReverse = Hidden();
        l.rearLightMat = new Material();
        l.brakeColor = new Color(1, 0, 0);
        return l;
    }

    void Drive(float brake, int gear)
    {
        Car<AxisCarController>().brakeInput = brake;
        Car<Drivetrain>().gear = gear;
        Engine.Step();
    }

    [Fact]
    public void LightsFollowBrakesAndReverse()
    {
        gc.needLight = true;
        on = Light();
        Engine.Step();
        gc.needLight = false;
        off = Light();
        Drive(1, 2);
        Assert.True(on.frontLight.activeSelf && off.rearLight.activeSelf);
        Assert.False(off.frontLight.activeSelf || on.rearReverse.activeSelf || off.rearReverse.activeSelf);
        Assert.Equal(on.brakeColor, on.rearLightMat.GetColor("_TintColor"));
        Drive(0, 0);
        Assert.Equal(on.idleColor, on.rearLightMat.GetColor("_TintColor"));
        Assert.True(on.rearLight.activeSelf && on.rearReverse.activeSelf && off.rearReverse.activeSelf && !off.rearLight.activeSelf);
    }

    static CarInput Controls()
    {
        GameObject go = Hidden();
        CarInput c = go.AddComponent<CarInput>();
        c.controllType1 = Hidden();
        c.controllType2 = Hidden();
        c.controllType3 = Hidden();
        c.isMobile = true;
        // Comes after the fields are set, since a behaviour added to an inactive object gets Awake
        // only on activation.
        go.SetActive(true);
        return c;
    }

    [Fact]
    public void TiltSteersWithTheDefaultControls()
    {
        CarInput c = Controls();
        Assert.True(c.controllType1.activeSelf && !c.controllType2.activeSelf && !c.controllType3.activeSelf);
        Input.acceleration = new Vector3(0.4f, 0, 0);
        Engine.Step();
        Assert.Equal(0.0976f, CrossPlatformInputManager.GetAxis("Horizontal"), 4);
        PlayerPrefs.SetInt("ControllType", 2);
        c = Controls();
        Engine.Step();
        Assert.True(c.controllType2.activeSelf && c.steerInput == 0);
    }

    [Fact]
    public void LayoutSpacingIsSetEveryFrame()
    {
        GameObject go = new GameObject();
        HorizontalLayoutGroup group = go.AddComponent<HorizontalLayoutGroup>();
        go.AddComponent<LayoutUpdater>();
        Engine.Step();
        Assert.Equal(40.0167f, group.spacing, 3);
    }
}
