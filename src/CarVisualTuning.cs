/*
 * Applies and saves a car's cosmetic setup. CarTuning holds the catalog of swappable parts for
 * each category, each a Visual entry with its scene object and shop state. CarVisual holds the
 * chosen index for each category, plus wheel settings and paint color. CarVisualTuning.Awake links
 * the rim and tire lists to the wheel modification component, and LoadInfo reads the selected
 * car's saved JSON into the catalog and the selection. UpdateTuning then shows one part per
 * category, recolors the shared paint material and passes the wheel settings to each wheel, while
 * SaveInfo serializes both objects back into the selected car's record.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarTuning
{
    public List<Visual> frontBumpers = new List<Visual>();

    public List<Visual> rearBumpers = new List<Visual>();

    public List<Visual> spoilers = new List<Visual>();

    public List<Visual> archs = new List<Visual>();

    public List<Visual> skirts = new List<Visual>();

    public List<Visual> windowsLattice = new List<Visual>();

    public List<Visual> rims = new List<Visual>();

    public List<Visual> tires = new List<Visual>();
}

[System.Serializable]
public class Visual
{
    public GameObject part;

    public Sprite preview;

    public int price;

    public string name;

    public bool allowUseCarPaint;

    public bool isBuyed;

    public bool isEquiped;
}

[System.Serializable]
public class CarVisual
{
    public int frontBumper;

    public int rearBumper;

    public int spoiler;

    public int arch;

    public int skirts;

    public int windowsLattice;

    public int rimType;

    public int tyreSize;

    /// <summary>
    /// Added to 1 before it reaches the wheels, so 0 keeps the base width and 0.25 is passed as
    /// 1.25.
    /// </summary>
    public float tyreWidth;

    public float tyreAngle;

    public Color carColor;
}

public class CarVisualTuning : MonoBehaviour
{
    public CarTuning carTuning;

    public CarVisual visual;

    public CarVisual defaultVisual;

    public Material carMainColor;

    private Axles axles;

    private CarInfo carInfo;

    private CarWheelModification wheelModification;

    private void Awake()
    {
        // CarVisual is a class, so this stores a reference to the same object, not a copy; edits
        // made through visual also show in defaultVisual until LoadInfo assigns a new object to
        // visual.
        this.defaultVisual = this.visual;

        this.carInfo = this.GetComponent<CarInfo>();

        this.axles = this.GetComponent<Axles>();

        this.wheelModification = this.GetComponent<CarWheelModification>();

        // Both fields now point at the wheel modification's own list objects, so the entries
        // edited there are the ones SaveInfo serializes and LoadInfo updates.
        this.carTuning.rims = this.wheelModification.rims;

        this.carTuning.tires = this.wheelModification.tires;
    }

    public void ShowDefaultTuning()
    {
        this.UpdateTuning(this.defaultVisual);
    }

    /// <summary>
    /// Hides every part in the six body categories first so that only the selected one stays
    /// visible, then enables the chosen part in each category. An index outside its list throws
    /// ArgumentOutOfRangeException before the remaining categories and the wheels are applied.
    /// </summary>
    public void UpdateTuning(CarVisual visual)
    {
        foreach (Visual frontBumper in this.carTuning.frontBumpers)
        {
            frontBumper.part.SetActive(false);
        }

        foreach (Visual rearBumper in this.carTuning.rearBumpers)
        {
            rearBumper.part.SetActive(false);
        }

        foreach (Visual spoiler in this.carTuning.spoilers)
        {
            spoiler.part.SetActive(false);
        }

        foreach (Visual arch in this.carTuning.archs)
        {
            arch.part.SetActive(false);
        }

        foreach (Visual skirt in this.carTuning.skirts)
        {
            skirt.part.SetActive(false);
        }

        foreach (Visual lattice in this.carTuning.windowsLattice)
        {
            lattice.part.SetActive(false);
        }

        Visual selectedSpoiler = this.carTuning.spoilers[visual.spoiler];

        selectedSpoiler.part.SetActive(true);

        // All painted parts receive the one carMainColor material, so the single color change
        // further down recolors every one of them at once.
        if (selectedSpoiler.allowUseCarPaint)
        {
            selectedSpoiler.part.GetComponent<Renderer>().material = this.carMainColor;
        }

        Visual selectedFrontBumper = this.carTuning.frontBumpers[visual.frontBumper];

        selectedFrontBumper.part.SetActive(true);

        if (selectedFrontBumper.allowUseCarPaint)
        {
            selectedFrontBumper.part.GetComponent<Renderer>().material = this.carMainColor;
        }

        Visual selectedRearBumper = this.carTuning.rearBumpers[visual.rearBumper];

        selectedRearBumper.part.SetActive(true);

        if (selectedRearBumper.allowUseCarPaint)
        {
            selectedRearBumper.part.GetComponent<Renderer>().material = this.carMainColor;
        }

        Visual selectedArch = this.carTuning.archs[visual.arch];

        selectedArch.part.SetActive(true);

        if (selectedArch.allowUseCarPaint)
        {
            // Arches and skirts hand the material to their SetAllMaterial component instead of
            // assigning it to a single Renderer.
            selectedArch.part.GetComponent<SetAllMaterial>().SetMaterial(this.carMainColor);
        }

        Visual selectedSkirts = this.carTuning.skirts[visual.skirts];

        selectedSkirts.part.SetActive(true);

        if (selectedSkirts.allowUseCarPaint)
        {
            selectedSkirts.part.GetComponent<SetAllMaterial>().SetMaterial(this.carMainColor);
        }

        Visual selectedLattice = this.carTuning.windowsLattice[visual.windowsLattice];

        selectedLattice.part.SetActive(true);

        if (selectedLattice.allowUseCarPaint)
        {
            selectedLattice.part.GetComponent<Renderer>().material = this.carMainColor;
        }

        // The material is shared, so setting its color after the assignments above still reaches
        // every painted part.
        this.carMainColor.color = visual.carColor;

        // Every entry in allWheels receives the same angle and the same SetType arguments.
        for (int i = 0; i < this.axles.allWheels.Length; i++)
        {
            this.axles.allWheels[i].wheelAngle = visual.tyreAngle;

            this.axles.allWheels[i].model.GetComponent<WheelController>().SetType(visual.rimType, visual.tyreSize, 1f + visual.tyreWidth);
        }
    }

    [ContextMenu("Test Update")]
    public void UpdateTuning()
    {
        this.UpdateTuning(this.visual);
    }

    public void LoadInfo()
    {
        CarData carData = GameData.Data.cars.Find((CarData x) => x.id == GameData.Data.profile.selectedCarID);

        if (carData != null)
        {
            // An empty record is first filled by SaveInfo from the current scene state. CarData is
            // compared to null, so it is a reference type and this same carData object now holds
            // that JSON for the read below.
            if (string.IsNullOrEmpty(carData.carTuning))
            {
                this.SaveInfo();
            }

            string json = carData.carTuning;

            CarTuning carTuning = (CarTuning)JsonUtility.FromJson(json, typeof(CarTuning));

            // Each loop stops at the shorter of the scene list and the saved list. With 4 scene
            // bumpers and 3 saved, entries 0 to 2 take the saved values, entry 3 keeps its
            // Inspector values, and extra saved entries would be ignored.
            for (int i = 0; i < this.carTuning.frontBumpers.Count && i < carTuning.frontBumpers.Count; i++)
            {
                this.carTuning.frontBumpers[i].price = carTuning.frontBumpers[i].price;

                this.carTuning.frontBumpers[i].name = carTuning.frontBumpers[i].name;

                this.carTuning.frontBumpers[i].allowUseCarPaint = carTuning.frontBumpers[i].allowUseCarPaint;

                this.carTuning.frontBumpers[i].isBuyed = carTuning.frontBumpers[i].isBuyed;

                this.carTuning.frontBumpers[i].isEquiped = carTuning.frontBumpers[i].isEquiped;
            }

            for (int j = 0; j < this.carTuning.rearBumpers.Count && j < carTuning.rearBumpers.Count; j++)
            {
                this.carTuning.rearBumpers[j].price = carTuning.rearBumpers[j].price;

                this.carTuning.rearBumpers[j].name = carTuning.rearBumpers[j].name;

                this.carTuning.rearBumpers[j].allowUseCarPaint = carTuning.rearBumpers[j].allowUseCarPaint;

                this.carTuning.rearBumpers[j].isBuyed = carTuning.rearBumpers[j].isBuyed;

                this.carTuning.rearBumpers[j].isEquiped = carTuning.rearBumpers[j].isEquiped;
            }

            for (int k = 0; k < this.carTuning.archs.Count && k < carTuning.archs.Count; k++)
            {
                this.carTuning.archs[k].price = carTuning.archs[k].price;

                this.carTuning.archs[k].name = carTuning.archs[k].name;

                this.carTuning.archs[k].allowUseCarPaint = carTuning.archs[k].allowUseCarPaint;

                this.carTuning.archs[k].isBuyed = carTuning.archs[k].isBuyed;

                this.carTuning.archs[k].isEquiped = carTuning.archs[k].isEquiped;
            }

            for (int l = 0; l < this.carTuning.skirts.Count && l < carTuning.skirts.Count; l++)
            {
                this.carTuning.skirts[l].price = carTuning.skirts[l].price;

                this.carTuning.skirts[l].name = carTuning.skirts[l].name;

                this.carTuning.skirts[l].allowUseCarPaint = carTuning.skirts[l].allowUseCarPaint;

                this.carTuning.skirts[l].isBuyed = carTuning.skirts[l].isBuyed;

                this.carTuning.skirts[l].isEquiped = carTuning.skirts[l].isEquiped;
            }

            for (int m = 0; m < this.carTuning.spoilers.Count && m < carTuning.spoilers.Count; m++)
            {
                this.carTuning.spoilers[m].price = carTuning.spoilers[m].price;

                this.carTuning.spoilers[m].name = carTuning.spoilers[m].name;

                this.carTuning.spoilers[m].allowUseCarPaint = carTuning.spoilers[m].allowUseCarPaint;

                this.carTuning.spoilers[m].isBuyed = carTuning.spoilers[m].isBuyed;

                this.carTuning.spoilers[m].isEquiped = carTuning.spoilers[m].isEquiped;
            }

            for (int n = 0; n < this.carTuning.windowsLattice.Count && n < carTuning.windowsLattice.Count; n++)
            {
                this.carTuning.windowsLattice[n].price = carTuning.windowsLattice[n].price;

                this.carTuning.windowsLattice[n].name = carTuning.windowsLattice[n].name;

                this.carTuning.windowsLattice[n].allowUseCarPaint = carTuning.windowsLattice[n].allowUseCarPaint;

                this.carTuning.windowsLattice[n].isBuyed = carTuning.windowsLattice[n].isBuyed;

                this.carTuning.windowsLattice[n].isEquiped = carTuning.windowsLattice[n].isEquiped;
            }

            // Rims and tires are written into the wheel modification's lists, which Awake made the
            // same objects as carTuning.rims and carTuning.tires; allowUseCarPaint is not restored
            // for them.
            for (int rimIndex = 0; rimIndex < this.wheelModification.rims.Count && rimIndex < carTuning.rims.Count; rimIndex++)
            {
                this.wheelModification.rims[rimIndex].price = carTuning.rims[rimIndex].price;

                this.wheelModification.rims[rimIndex].name = carTuning.rims[rimIndex].name;

                this.wheelModification.rims[rimIndex].isBuyed = carTuning.rims[rimIndex].isBuyed;

                this.wheelModification.rims[rimIndex].isEquiped = carTuning.rims[rimIndex].isEquiped;
            }

            for (int tireIndex = 0; tireIndex < this.wheelModification.tires.Count && tireIndex < carTuning.tires.Count; tireIndex++)
            {
                this.wheelModification.tires[tireIndex].price = carTuning.tires[tireIndex].price;

                this.wheelModification.tires[tireIndex].name = carTuning.tires[tireIndex].name;

                this.wheelModification.tires[tireIndex].isBuyed = carTuning.tires[tireIndex].isBuyed;

                this.wheelModification.tires[tireIndex].isEquiped = carTuning.tires[tireIndex].isEquiped;
            }

            string visualJson = carData.carVisual;

            // The loaded selection replaces visual as a new object and is applied at once, so its
            // indexes must fit the current catalog lists.
            this.visual = (CarVisual)JsonUtility.FromJson(visualJson, typeof(CarVisual));

            this.UpdateTuning();
        }
    }

    [ContextMenu("Save")]
    public void SaveInfo()
    {
        this.carTuning.rims = this.wheelModification.rims;

        this.carTuning.tires = this.wheelModification.tires;

        CarData carData = GameData.Data.cars.Find((CarData x) => x.id == GameData.Data.profile.selectedCarID);

        carData.carTuning = JsonUtility.ToJson(this.carTuning);

        carData.carVisual = JsonUtility.ToJson(this.visual);

        GameData.SaveData();
    }
}
