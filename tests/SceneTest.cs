/*
 * Base class for every test class. Its constructor resets the static engine, signs out of
 * Firebase, points persistentDataPath at a new temporary folder and starts from empty PlayerData,
 * so no test sees another test's saves. Test parallelization is disabled for the assembly because
 * Engine, GameData, PlayerPrefs and FirebaseAuth.DefaultInstance are shared statics. The builders
 * create UI pieces and a complete car prefab, and RunUntil steps frames until an asynchronous
 * result arrives.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Firebase.Auth;
using LlockhamIndustries.Decals;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a clean engine and save folder; builds a scene's objects.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.Reset();
        FirebaseAuth.DefaultInstance.SignOut();
        // Each test gets its own temporary subfolder, so a save file written by an earlier test is
        // never loaded.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("drift-tests").FullName;
        GameData.Data = new PlayerData();
        GameData.isGamePaused = false;
        // Called after GameData.Data has been replaced with empty data.
        GameData.FirebaseStart();
    }

    /// <summary>A component on a new active object: its Awake has run.</summary>
    protected static T Make<T>() where T : Component, new()
    {
        // The object is named after the component type.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    protected static FadeGroup MakeFade()
    {
        FadeGroup fade = Make<FadeGroup>();
        // Fades start hidden with alpha 0. The garage sell test sees alpha 1 after 0.3 s of fading
        // in.
        fade.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        fade.gameObject.SetActive(false);
        return fade;
    }

    protected static GameObject Hidden(string name = "Hidden")
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    protected static LoadingUI MakeLoading()
    {
        LoadingUI loading = Make<LoadingUI>();
        // The loading panel starts hidden, so tests can detect that a scene load has begun by
        // seeing it activate.
        loading.panel = Hidden();
        return loading;
    }

    /// <summary>Steps frames until done holds, for at most the given real seconds (Firebase answers on pool threads).</summary>
    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        // Each loop sleeps 1 ms and then steps one frame, so Firebase callbacks from pool threads
        // have time to arrive. The loop stops when done holds or after the given wall-clock
        // seconds (default 10).
        for (var watch = Stopwatch.StartNew(); !done() && watch.Elapsed.TotalSeconds < seconds;)
        {
            Thread.Sleep(1);
            Engine.Step();
        }
        // If the deadline passes without done holding, the test fails here.
        Assert.True(done());
    }

    /// <summary>An inactive car prefab: two wheels, two parts a look category, two engine parts, two decals.</summary>
    protected static GameObject MakeCar(string name = "Car", int price = 1000, int needCards = 0)
    {
        // Tagged Car and left inactive, so callers activate it, or keep it as a prefab, after
        // wiring.
        GameObject car = Hidden(name);
        car.tag = "Car";
        car.AddComponent<Rigidbody>().mass = 1200;
        Drivetrain drivetrain = car.AddComponent<Drivetrain>();
        drivetrain.maxPower = 200;
        drivetrain.maxTorque = 300;
        drivetrain.gear = 2;
        Axles axles = car.AddComponent<Axles>();
        axles.allWheels = new[] { Wheel(car, "WheelL", -1), Wheel(car, "WheelR", 1) };
        // Front and rear axles share the same two wheels.
        axles.frontAxle.leftWheel = axles.rearAxle.leftWheel = axles.allWheels[0];
        axles.frontAxle.rightWheel = axles.rearAxle.rightWheel = axles.allWheels[1];
        axles.frontAxle.suspensionRate = 5;
        car.AddComponent<CarDynamics>();
        car.AddComponent<Arcader>();
        car.AddComponent<AxisCarController>();

        CarWheelModification wheels = car.AddComponent<CarWheelModification>();
        wheels.wheelPrefab = new GameObject("WheelPrefab");
        for (int i = 0; i < 2; i++)
        {
            wheels.rims.Add(new Visual { name = "Rim" + i });
            wheels.tires.Add(new Visual { name = "Tire" + i });
        }

        CarVisualTuning tuning = car.AddComponent<CarVisualTuning>();
        tuning.carMainColor = new Material();
        tuning.visual = new CarVisual { carColor = new Color(1, 0, 0) };
        CarTuning parts = tuning.carTuning = new CarTuning();
        // Each of the six look categories gets two parts, parented under the car, carrying a
        // Renderer and SetAllMaterial, and allowed to use the car paint.
        foreach (var list in new[] { parts.frontBumpers, parts.rearBumpers, parts.spoilers, parts.archs, parts.skirts, parts.windowsLattice })
        {
            for (int i = 0; i < 2; i++)
            {
                var part = new GameObject("Part" + i);
                part.transform.SetParent(car.transform);
                part.AddComponent<Renderer>();
                part.AddComponent<SetAllMaterial>();
                list.Add(new Visual { part = part, name = "Part" + i, allowUseCarPaint = true });
            }
        }

        CarModification modification = car.AddComponent<CarModification>();
        modification.carModifications = new Modifications();
        // Two engine modifications, adding 20 and 15 power.
        modification.carModifications.modifications.Add(new Modification { name = "Intake", modificationType = CarUIModification.ModificationType.Engine, power = 20 });
        modification.carModifications.modifications.Add(new Modification { name = "Turbo", modificationType = CarUIModification.ModificationType.Engine, power = 15 });

        DecalSystem decals = car.AddComponent<DecalSystem>();
        // The decal prefab lives on its own hidden object, outside the car.
        GameObject decal = Hidden();
        decals.decalPrefab = decal.AddComponent<DecalController>();
        decals.decalPrefab.render = decal.AddComponent<ProjectionRenderer>();
        decals.decalPrefab.mat = new Material();
        decals.textures.Add(new Texture2D());
        decals.textures.Add(new Texture2D());

        // The garage and dealer tests read name, price and card cost from here.
        CarInfo info = car.AddComponent<CarInfo>();
        info.carName = name;
        info.carPrice = price;
        info.needCards = needCards;
        car.AddComponent<CarDriftCalc>();
        car.AddComponent<CarRecorder>();
        return car;
    }

    /// <summary>
    /// Places a wheel at the given x, -1 for left and 1 for right. Its model child keeps its local
    /// pose because SetParent is called with worldPositionStays false. The model's WheelController
    /// gets two rims and two tyres.
    /// </summary>
    static Wheel Wheel(GameObject car, string name, float x)
    {
        var go = new GameObject(name);
        go.transform.SetParent(car.transform);
        go.transform.position = new Vector3(x, 0, 0);
        Wheel wheel = go.AddComponent<Wheel>();
        wheel.model = new GameObject("Model");
        wheel.model.transform.SetParent(go.transform, false);
        WheelController controller = wheel.model.AddComponent<WheelController>();
        for (int i = 0; i < 2; i++)
        {
            controller.rims.Add(new GameObject("Rim" + i));
            controller.tyres.Add(new GameObject("Tyre" + i));
        }
        return wheel;
    }
}
