/*
 * Dealer screen for cars not yet owned. It shows one car from the selector's list with its name,
 * price and card cost. ConfirmBuy opens the buy panel, and the panel calls BuyState with the
 * player's answer. BuyCar stores a new car record and hands back to the selector, which picks the
 * screen to show.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarDealer: MonoBehaviour
{
    public static CarDealer instance;

    public CarSelector carSelector;

    public int selectedCarID;
    public CarInfo selectedCarInfo;

    [Header("Car info UI")]
    public Text carName;
    public Text carPrice;
    public Text carCards;

    private void Awake()
    {
        instance = this;
        selectedCarID = 0;
        // UpdateCar reads the index back from CarSelector.instance, so that instance must already
        // be assigned.
        selectedCarInfo = carSelector.cars[selectedCarID];
        UpdateCar();
    }


    public void UpdateCar()
    {
        
        selectedCarID = CarSelector.instance.selectedCar;
        DisableCars();
        carSelector.cars[selectedCarID].gameObject.SetActive(true);
        carName.text = carSelector.cars[selectedCarID].carName;
        // Where the culture's group separator is a comma, 1234567 becomes "1 234 567".
        carPrice.text = string.Format("{0:#,0}", carSelector.cars[selectedCarID].carPrice).Replace(',', ' ');
        carCards.text = carSelector.cars[selectedCarID].needCards.ToString() + string.Empty;

        selectedCarInfo = carSelector.cars[selectedCarID];
        selectedCarInfo.ShowDefault();
    }


    public void DisableCars()
    {
        for(int i = 0; i < carSelector.cars.Count; i++)
        {
            carSelector.cars[i].gameObject.SetActive(false);
        }
    }

    public void BuyCar()
    {
        CarData cd = new CarData();
        cd.carName = selectedCarInfo.carName;
        cd.price = selectedCarInfo.carPrice;
        cd.needCards = selectedCarInfo.needCards;
        cd.id = selectedCarID;
        cd.uniqueID = UnityEngine.Random.Range(0, 1000000);

        // The tuning save below finds its record by the profile's selected id, so the id must be
        // set before selectedCarInfo.SaveData runs.
        GameData.Data.profile.selectedCarID = selectedCarID;

        GameData.Data.cars.Add(cd);
        GameData.SaveData();

        selectedCarInfo.id = cd.id;
        selectedCarInfo.uniqueID = cd.uniqueID;

        selectedCarInfo.SaveData();

        CarSelector.instance.UpdateCar();
    }

    public void ConfirmBuy()
    {
        BuyPanel.instance.ShowPanel(BuyState, BuyPanel.ItemType.Car, selectedCarInfo.carPrice, selectedCarInfo.needCards, false);
    }
    public void BuyState(bool state)
    {
        if (state)
        {
            BuyCar();
        }
    }

    public void Back()
    {
        selectedCarID = 0;
        UpdateCar();
        MainMenu.instance.ChangePanel(MainMenu.Panels.Main);
    }

    public void NextCar()
    {
        selectedCarID++;
        if (selectedCarID > carSelector.cars.Count - 1)
        {
            selectedCarID = (carSelector.cars.Count - 1);
        }
        UpdateCar();
    }
    public void PrevCar()
    {
        selectedCarID--;
        if (selectedCarID < 0)
        {
            selectedCarID = 0;
        }
        UpdateCar();
    }
}
