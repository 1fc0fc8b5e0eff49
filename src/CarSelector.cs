/*
 * Garage screen for owned cars. It shows the car at the selected index. If the save has no record
 * for it, the screen hides and hands over to the dealer. Showing an owned car also saves it as the
 * profile's selection, points the decal UI at it and loads its tuning. Selling refunds the
 * record's price, removes the record and steps the index back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarSelector : MonoBehaviour
{
    public static CarSelector instance;

    /// <summary>
    /// The list index is the car id stored in saved records.
    /// </summary>
    public List<CarInfo> cars = new List<CarInfo>();
    public CarInfo selectedCarInfo;
    public int selectedCar;

    [Header("Car info UI")]
    public Text carName;
    public Text carPrice;

    public FadeGroup confirmSellPanel;
    public Text moneyLabel;
    public Text priceLabel;
    public Text carNameLabel;

    public GameObject carSelector;
    public GameObject carDealer;

    public GameObject sellButton;

    void Awake()
    {
        instance = this;
        selectedCar = GameData.Data.profile.selectedCarID;
    }

    private void Start()
    {
        UpdateCar();
    }

    public void DisableCars()
    {
        for (int i = 0; i < cars.Count; i++)
        {
            cars[i].gameObject.SetActive(false);
        }
    }

    public void UpdateCar()
    {
        DisableCars();
        CarData findCarData = GameData.Data.cars.Find(x => x.id == selectedCar);
        // Set before the ownership check, so the decal UI targets the shown car on the dealer
        // screen too.
        DecalUI.instance.decalSystem = cars[selectedCar].gameObject.GetComponent<DecalSystem>();
        carSelector.SetActive(false);
        carDealer.SetActive(false);
        if (findCarData == null)
        {
            carDealer.SetActive(true);
            CarDealer.instance.UpdateCar();
            return;
        }

        // The tuning load finds its record by the profile's selected id, so saving the selection
        // must come before LoadData.
        SelectCar();
        carSelector.SetActive(true);
        cars[selectedCar].gameObject.SetActive(true);
        selectedCarInfo = cars[selectedCar];
        selectedCarInfo.id = selectedCar;
        selectedCarInfo.uniqueID = findCarData.uniqueID;

        sellButton.SetActive(!selectedCarInfo.disableSell);

        carName.text = selectedCarInfo.carName;

        selectedCarInfo.LoadData();
    }

    public void NextCar()
    {
        selectedCar++;
        if (selectedCar > cars.Count - 1)
        {
            selectedCar = (cars.Count - 1);
        }
        UpdateCar();
    }
    public void PrevCar()
    {
        selectedCar--;
        if (selectedCar < 0)
        {
            selectedCar = 0;
        }
        UpdateCar();
    }

    public void SelectCar()
    {
        GameData.Data.profile.selectedCarID = selectedCar;
        GameData.SaveData();
    }

    public void SellCar()
    {
        CarData findCarData = GameData.Data.cars.Find(x => x.id == selectedCar);
        GameData.AddMoney(findCarData.price);
        GameData.Data.cars.Remove(findCarData);
        // Steps back one index and stops at 0. Selling car 3 shows car 2, and if car 2 is not
        // owned, UpdateCar opens the dealer.
        selectedCar = Mathf.Clamp((selectedCar-1), 0, 9999999);
        GameData.Data.profile.selectedCarID = selectedCar;
        GameData.SaveData();
        confirmSellPanel.Fade(0.1f);
        UpdateCar();
    }

    public void ConfirmSellCar()
    {
        confirmSellPanel.gameObject.SetActive(true);
        confirmSellPanel.UnFade(0.1f);

        moneyLabel.text = "MONEY: " + string.Format("{0:#,0}", GameData.GetMoney()).Replace(',', ' ');
        priceLabel.text = "SELL: " + string.Format("{0:#,0}", selectedCarInfo.carPrice).Replace(',', ' ');
        carNameLabel.text = selectedCarInfo.carName;
    }

    public void BackSell()
    {
        confirmSellPanel.Fade(0.1f);
    }

    public void Back()
    {
        // Goes back to the profile's saved car before returning to the main menu.
        selectedCar = GameData.Data.profile.selectedCarID;
        UpdateCar();
        MainMenu.instance.ChangePanel(MainMenu.Panels.Main);
    }
}
