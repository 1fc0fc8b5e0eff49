/*
 * Holds a car's shop data and ids, and passes load, save and reset calls to the visual tuning,
 * modification and decal components on the same object. When a game controller exists, Start
 * copies the ids from the saved record of the profile's selected car, then loads that car's setup.
 */
using UnityEngine;

public class CarInfo: MonoBehaviour
{
    public string carName;
    public string carDate;
    public string engineTorque;
    public int carPrice;
    public int needCards;
    public bool isBuy;

    public bool disableSell;
    public int id;
    public int uniqueID;

    private CarModification carModification;
    private CarVisualTuning carVisual;
    private DecalSystem carDecals;

    private void Awake()
    {
        carVisual = GetComponent<CarVisualTuning>();
        carModification = GetComponent<CarModification>();
        carDecals = GetComponent<DecalSystem>();
    }

    private void Start()
    {
        if (GameController.instance != null)
        {
            CarData carData = GameData.Data.cars.Find(x => x.id == GameData.Data.profile.selectedCarID);
            id = carData.id;
            uniqueID = carData.uniqueID;
            // With this delay and the one in LoadData, the components load about 0.4 s after
            // Start.
            Invoke("LoadData", 0.2f);
        }
    }

    [ContextMenu("Test")]
    public void LoadData()
    {
        Invoke("LoadDataWraper", 0.2f);
    }

    void LoadDataWraper()
    {
        carVisual.LoadInfo();
        carModification.LoadInfo();
        carDecals.LoadDecals();
    }

    public void ShowDefault()
    {
        Invoke("ShowDefaultWraper", 0.2f);
        carDecals.RemoveDecals();
    }

    public void ShowDefaultWraper()
    {
        carVisual.ShowDefaultTuning();
    }

    public void SaveData()
    {
        carVisual.SaveInfo();
        carModification.SaveInfo();
        carDecals.SaveDecals();
    }
}
