/*
 * Tests for the garage browser (CarSelector), the dealer for unowned cars (CarDealer) and the
 * confirm dialog (BuyPanel), all built by Scene. Scene puts two owned cars in the save data and
 * three car prefabs in the selector, so browsing past the owned cars hands control to the dealer,
 * which shows Car2. Each test changes GameData through the UI and then checks label texts, which
 * panels are active, and the save file reloaded from disk.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GarageTests : SceneTest
{
    CarSelector s;
    CarDealer d;
    BuyPanel b;
    MainMenu m;

    static Text T() => Make<Text>();

    // Owns cars 0 and 1 (not for sale), paid 500 and 700; car i costs 1500 * (i + 1) and i cards.
    void Scene(int selected = 0)
    {
        // Set before the selector is made and the frame at the end runs, so the garage opens on
        // this car. Scene(1) opens on Car1.
        GameData.Data.profile.selectedCarID = selected;
        GameData.Data.cars.Add(new CarData { id = 0, price = 500 });
        GameData.Data.cars.Add(new CarData { id = 1, price = 700 });
        Make<DecalUI>();
        m = Make<MainMenu>();
        // Panel 0 starts hidden so that the Back tests can see it reopen.
        m.panels.Add(Hidden());
        m.panels.Add(new GameObject());
        b = Make<BuyPanel>();
        b.panel = Hidden();
        b.titleLabel = b.cardsLabel = b.priceLabel = T();
        b.messageLabel = T();
        s = Make<CarSelector>();
        for (int i = 0; i < 3; i++)
        {
            // This gives prices 1500, 3000 and 4500 and card costs 0, 1 and 2 for Car0..Car2. The
            // buy tests expect the dealer to show 4 500 and 2.
            GameObject car = MakeCar("Car" + i, 1500 * (i + 1), i);
            // MakeCar returns the prefab inactive.
            car.SetActive(true);
            s.cars.Add(car.GetComponent<CarInfo>());
        }
        // While Car1 is shown, its sell button stays hidden, as the first test checks.
        s.cars[1].disableSell = true;
        s.carName = T();
        s.moneyLabel = T();
        s.priceLabel = T();
        s.carNameLabel = T();
        s.confirmSellPanel = MakeFade();
        s.carSelector = new GameObject();
        s.carDealer = new GameObject();
        s.sellButton = new GameObject();
        // The dealer is built on an inactive object and switched on only after its fields are
        // wired, because Unity runs Awake and OnEnable at activation.
        var dealer = Hidden();
        d = dealer.AddComponent<CarDealer>();
        d.carSelector = s;
        d.carName = T();
        d.carPrice = T();
        d.carCards = T();
        dealer.SetActive(true);
        // One frame runs the Start methods, so the first car is displayed before any test step.
        Engine.Step();
    }

    /// <summary>
    /// From the first car these two steps bring the dealer up on Car2. The buy tests depend on
    /// this.
    /// </summary>
    void ToDealer()
    {
        s.NextCar();
        s.NextCar();
    }

    [Fact]
    public void GarageBrowsesClampedSelectsOwnedAndHandsOthersToTheDealer()
    {
        Scene(1);
        Assert.Equal("Car1", s.carName.text);
        Assert.False(s.sellButton.activeSelf);
        // Two steps back from Car1 stop at Car0 rather than wrapping around. The cars not shown
        // are deactivated.
        s.PrevCar();
        s.PrevCar();
        Assert.Equal("Car0", s.carName.text);
        Assert.True(s.sellButton.activeSelf);
        Assert.False(s.cars[1].gameObject.activeSelf);
        // Reloading from disk proves the new selection was written to the file and not only kept
        // in memory.
        GameData.LoadFromFile();
        Assert.Equal(0, GameData.Data.profile.selectedCarID);
        ToDealer();
        // One more step past the last car leaves the dealer on Car2.
        s.NextCar();
        Assert.True(s.carDealer.activeSelf);
        Assert.Equal("Car2", d.carName.text);
        s.Back();
        Assert.Equal("Car1", s.carName.text);
        Assert.True(m.panels[0].activeSelf);
    }

    [Fact]
    public void SellRefundsThePricePaidAndStepsBackButNotBelowTheFirstCar()
    {
        // Seven digits check the space thousands separator in the money label.
        GameData.Data.profile.money = 1234567;
        Scene(1);
        s.ConfirmSellCar();
        // 0.3 s lets the confirm panel finish fading in to alpha 1.
        Engine.Run(0.3f);
        Assert.Equal(1, s.confirmSellPanel.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("MONEY: 1 234 567", s.moneyLabel.text);
        Assert.Equal("SELL: 3 000", s.priceLabel.text);
        Assert.Equal("Car1", s.carNameLabel.text);
        s.BackSell();
        Engine.Run(0.3f);
        Assert.False(s.confirmSellPanel.gameObject.activeSelf);
        s.SellCar();
        // The refund is the price paid for car 1 (700), not the 3 000 on the label: 1234567 + 700
        // = 1235267.
        Assert.Equal(1235267, GameData.GetMoney());
        Assert.Equal("Car0", s.carName.text);
        GameData.LoadFromFile();
        Assert.Equal(0, GameData.Data.profile.selectedCarID);
        Assert.Single(GameData.Data.cars);
        // After one sale only Car0 remains. Selling again opens the dealer, showing Car0.
        s.SellCar();
        Assert.True(s.carDealer.activeSelf);
        Assert.Equal("Car0", d.carName.text);
    }

    [Fact]
    public void ConfirmedBuyTakesMoneyAndCardsAndTheGarageShowsTheCar()
    {
        Scene();
        // 5000 money and 3 cards cover Car2's 4500 and 2 cards, leaving 500 and 1.
        GameData.Data.profile.money = 5000;
        GameData.Data.profile.cards = 3;
        ToDealer();
        Assert.Equal("4 500", d.carPrice.text);
        Assert.Equal("2", d.carCards.text);
        d.ConfirmBuy();
        Assert.True(b.panel.activeSelf);
        b.Confirm();
        Assert.False(b.panel.activeSelf);
        Assert.Equal(500, GameData.GetMoney());
        Assert.Equal(1, GameData.Data.profile.cards);
        // The bought car is added as a third entry, after the two cars Scene added.
        var car = GameData.Data.cars[2];
        Assert.Equal(2, car.id);
        Assert.Equal(4500, car.price);
        Assert.NotNull(car.carTuning);
        Assert.Equal(2, GameData.Data.profile.selectedCarID);
        Assert.Equal(car.uniqueID, s.selectedCarInfo.uniqueID);
        Assert.Equal("Car2", s.carName.text);
    }

    [Fact]
    public void ShortOfMoneyOrCardsBuysNothingAndCancelCloses()
    {
        Scene();
        // Each attempt falls one short: first of money (4499 < 4500), then of cards (1 < 2).
        GameData.Data.profile.money = 4499;
        GameData.Data.profile.cards = 2;
        ToDealer();
        d.ConfirmBuy();
        b.Confirm();
        Assert.Equal("NOT ENOUGH MONEY OR CARDS", b.messageLabel.text);
        GameData.Data.profile.money = 4500;
        GameData.Data.profile.cards = 1;
        d.ConfirmBuy();
        b.Confirm();
        Assert.Equal("NOT ENOUGH MONEY OR CARDS", b.messageLabel.text);
        Assert.True(b.panel.activeSelf);
        b.Cancel();
        Assert.False(b.panel.activeSelf);
        Assert.Equal(4500, GameData.GetMoney());
        Assert.Equal(2, GameData.Data.cars.Count);
        // Stepping back from Car2 at the dealer does not move into the owned cars.
        d.PrevCar();
        Assert.Equal("Car2", d.carName.text);
        d.Back();
        Assert.Equal("Car2", d.carName.text);
        Assert.True(m.panels[0].activeSelf);
    }
}
