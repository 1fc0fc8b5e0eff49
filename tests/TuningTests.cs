/*
 * Exercises a car built by MakeCar through its visual tuning, performance modifications, shop
 * preview, decals and save/load, then asserts on the resulting scene objects and stats. Each test
 * takes a new active car from Car(). The last test also writes to GameData.Data and sets
 * GameController.instance. It uses Engine.Run to advance time, so delayed restores are checked
 * both before and after they take effect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TuningTests : SceneTest
{
    /// <summary>
    /// The car from MakeCar is activated here, so each test starts with an active object.
    /// </summary>
    static GameObject Car()
    {
        var car = MakeCar();
        car.SetActive(true);
        return car;
    }

    [Fact]
    public void LookShowsTheChosenPartsPaintAndWheelsAndTheDefault()
    {
        var car = Car();
        var t = car.GetComponent<CarVisualTuning>();
        var c = t.carTuning;
        // With paint turned off on spoiler 1, the loop below expects every chosen part except the
        // spoiler to use the shared car material.
        c.spoilers[1].allowUseCarPaint = false;
        var inner = new GameObject().AddComponent<Renderer>();
        // A renderer nested under arch 1 checks that the paint also reaches child renderers, not
        // only the part's own renderer.
        inner.transform.SetParent(c.archs[1].part.transform);
        t.UpdateTuning(new CarVisual { frontBumper = 1, rearBumper = 1, spoiler = 1, arch = 1, skirts = 1, windowsLattice = 1, rimType = 1, tyreWidth = 0.5f, tyreAngle = 3, carColor = new Color(0, 0, 1) });
        foreach (var list in new[] { c.frontBumpers, c.rearBumpers, c.spoilers, c.archs, c.skirts, c.windowsLattice })
        {
            Assert.False(list[0].part.activeSelf);
            Assert.True(list[1].part.activeSelf);
            Assert.Equal(list != c.spoilers, list[1].part.GetComponent<Renderer>().material == t.carMainColor);
        }
        Assert.Same(t.carMainColor, inner.material);
        Assert.Equal(1, t.carMainColor.color.b);
        foreach (Wheel w in car.GetComponent<Axles>().allWheels)
        {
            var wc = w.model.GetComponent<WheelController>();
            Assert.Equal(3, w.wheelAngle);
            Assert.True(wc.rims[1].activeSelf && !wc.rims[0].activeSelf && wc.tyres[0].activeSelf && !wc.tyres[1].activeSelf);
            // A tyre width of 0.5 is expected to give the wheel model an x scale of 1.5.
            Assert.Equal(1.5f, wc.transform.localScale.x);
            // Each wheel should end with two children, and the second one should line up with the
            // wheel on x.
            Assert.Equal(2, w.transform.childCount);
            Assert.Equal(w.transform.position.x, w.transform.GetChild(1).position.x);
        }
        // Resetting to default brings back spoiler 0 and a paint whose red channel is 1, replacing
        // the blue set above.
        t.ShowDefaultTuning();
        Assert.True(c.spoilers[0].part.activeSelf);
        Assert.False(c.spoilers[1].part.activeSelf);
        Assert.Equal(1, t.carMainColor.color.r);
    }

    [Fact]
    public void EquippedPartsAddToStockOnceAndTheStatsShowIt()
    {
        var car = Car();
        Make<CarSelector>().selectedCarInfo = car.GetComponent<CarInfo>();
        var ui = Make<CarUIParams>();
        ui.powerLabel = Make<Text>();
        ui.torqueLabel = ui.massLabel = Make<Text>();
        var mod = car.GetComponent<CarModification>();
        mod.carModifications.modifications.ForEach(p => p.isEquiped = true);
        // The second call means the assertions check a repeated update, so the stats must not grow
        // with each call.
        mod.UpdateTuning();
        mod.UpdateTuning();
        Assert.Equal(235, car.GetComponent<Drivetrain>().maxPower);
        Assert.Equal(5, car.GetComponent<Axles>().frontAxle.suspensionRate);
        Assert.Equal("235", ui.powerLabel.text);
    }

    [Fact]
    public void ShopPreviewsTheSelectedPartOnlyInTheBrowsedType()
    {
        var car = Car();
        var mod = car.GetComponent<CarModification>();
        var p = mod.carModifications.modifications;
        // Part 0 is equipped and part 1 is only selected. Power moves from 215 to 220 once the
        // shop browses Brakes, so the selected part counts only in that type.
        p[0].isEquiped = p[1].isSelected = true;
        var shop = Make<CarUIModification>();
        mod.UpdateInShopTuning();
        Assert.Equal(215, car.GetComponent<Drivetrain>().maxPower);
        shop.selectedType = CarUIModification.ModificationType.Brakes;
        mod.UpdateInShopTuning();
        Assert.Equal(220, car.GetComponent<Drivetrain>().maxPower);
    }

    [Fact]
    public void ClickedDecalGoesOnTheTargetedCarAndComesOff()
    {
        var car = Car();
        var ds = car.GetComponent<DecalSystem>();
        // The decal UI is pointed at this car's DecalSystem, which is where the clicked element is
        // expected to place its decal.
        Make<DecalUI>().decalSystem = ds;
        var e = Make<DecalElement>();
        e.id = 1;
        e.OnClick();
        var placed = Assert.Single(car.GetComponentsInChildren<DecalController>());
        Assert.Same(ds.textures[1], placed.render.mat.GetTexture("_MainTex"));
        // The prefab's material stays without a texture, so the placed decal must carry its own
        // material.
        Assert.Null(ds.decalPrefab.mat.GetTexture("_MainTex"));
        ds.RemoveDecals();
        Assert.Empty(car.GetComponentsInChildren<DecalController>());
    }

    // Spoiler 0 shown, paint blue, spoiler 1 bought, power, decals.
    static string State(GameObject car)
    {
        // The fields are joined with spaces, so one string comparison covers all five values.
        var t = car.GetComponent<CarVisualTuning>();
        return $"{t.carTuning.spoilers[0].part.activeSelf} {t.carMainColor.color.b} {t.carTuning.spoilers[1].isBuyed} {car.GetComponent<Drivetrain>().maxPower} {car.GetComponentsInChildren<DecalController>().Length}";
    }

    [Fact]
    public void SavedCarComesBackOnAFreshCarAfterTheDelaysInGarageAndRace()
    {
        // The profile selects car 1, whose stored entry carries uniqueID 9; the raced car is
        // checked for that value at the end.
        GameData.Data.profile.selectedCarID = 1;
        GameData.Data.cars.Add(new CarData { id = 1, uniqueID = 9 });
        var car = Car();
        var t = car.GetComponent<CarVisualTuning>();
        t.visual = new CarVisual { spoiler = 1, carColor = new Color(0, 0, 1) };
        t.carTuning.spoilers[1].isBuyed = true;
        car.GetComponent<CarModification>().carModifications.modifications[0].isEquiped = true;
        car.GetComponent<DecalSystem>().AddDecal(1);
        car.GetComponent<CarInfo>().SaveData();

        var fresh = Car();
        // The fresh car gets an extra spoiler and one fewer modification, so loading must cope
        // with list lengths that differ from the saved car.
        fresh.GetComponent<CarVisualTuning>().carTuning.spoilers.Add(new Visual { part = Hidden() });
        fresh.GetComponent<CarModification>().carModifications.modifications.RemoveAt(1);
        fresh.GetComponent<CarInfo>().LoadData();
        // After 0.1 s the fresh car still shows defaults. By 0.25 s the saved spoiler, paint,
        // purchase, power and decal are back.
        Engine.Run(0.1f);
        Assert.Equal("True 0 False 200 0", State(fresh));
        Engine.Run(0.15f);
        Assert.Equal("False 1 True 220 1", State(fresh));

        // With a GameController present, a new car restores itself without a LoadData call. It
        // still shows defaults at 0.35 s and is restored by 0.45 s.
        GameController.instance = Hidden().AddComponent<GameController>();
        var raced = Car();
        Engine.Run(0.35f);
        Assert.Equal("True 0 False 200 0", State(raced));
        Engine.Run(0.1f);
        Assert.Equal("False 1 True 220 1", State(raced));
        Assert.Equal(9, raced.GetComponent<CarInfo>().uniqueID);
    }
}
