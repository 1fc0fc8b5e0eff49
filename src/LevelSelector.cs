/*
 * Drives one track tile in the level menu. UpdateUI looks up the track's saved Level record by
 * codeName. If it finds one, it refreshes the record from Inspector values, shows the earned prize
 * and unlocks the tile; otherwise it either unlocks the tile for free or shows the price and card
 * cost. StartLevel starts the track, first opening a buy panel for tournaments or unowned tracks,
 * and BuyPlay and BuyLevel serve as that panel's callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelector : MonoBehaviour
{
    public bool isTimeRace;

    public bool isTournament;

    public bool instantUnlocked;

    public string codeName;

    public string realName;

    public int price;

    public int needCards;

    public int bronzeScore;

    public int silverScore;

    public int goldScore;

    public int bronzeTime;

    public int silverTime;

    public int goldTime;

    public string levelWeather;

    public Text description;

    public GameObject lockedPanel;

    public GameObject tournamentPanel;

    public Text worldRecordLabel;

    public Text priceLabel;

    public Text cardLabel;

    public Image prizeImage;

    public Sprite bronzePrize;

    public Sprite silverPrize;

    public Sprite goldPrize;

    private Level level;

    private void Start()
    {
        this.UpdateUI();
    }

    public void UpdateUI()
    {
        // A stored GameMode of 0 or 1 overrides isTournament; any other value keeps the Inspector
        // setting.
        switch (PlayerPrefs.GetInt("GameMode"))
        {
            case 0:

                this.isTournament = false;

                break;

            case 1:

                this.isTournament = true;

                break;
        }

        this.prizeImage.gameObject.SetActive(false);

        this.level = GameData.Data.levels.Find((Level x) => x.codeName == this.codeName);

        if (this.level != null)
        {
            // Inspector values overwrite the saved thresholds, name and weather on every run, and
            // the record is then saved, so editing the tile changes existing saves.
            this.level.bronzeScore = this.bronzeScore;

            this.level.silverScore = this.silverScore;

            this.level.goldScore = this.goldScore;

            this.level.codeName = this.codeName;

            this.level.name = this.realName;

            this.level.weather = this.levelWeather;

            // The prize shows once the best score reaches bronze. Each later check replaces the
            // sprite, so the highest tier reached wins.
            if (this.level.bestScore >= this.level.bronzeScore)
            {
                // With bronze 1000, silver 3000, gold 6000 and a best of 4000, the image shows and
                // its bronze sprite is replaced by silver; gold is not reached.
                this.prizeImage.gameObject.SetActive(true);
            }

            if (this.level.bestScore >= this.level.bronzeScore && this.level.bronzeScore < this.level.silverScore)
            {
                this.prizeImage.sprite = this.bronzePrize;
            }

            if (this.level.bestScore >= this.level.silverScore && this.level.bronzeScore < this.level.goldScore)
            {
                this.prizeImage.sprite = this.silverPrize;
            }

            if (this.level.bestScore >= this.level.goldScore)
            {
                this.prizeImage.sprite = this.goldPrize;
            }

            GameData.SaveData();

            this.lockedPanel.SetActive(false);

            if (this.isTournament)
            {
                this.tournamentPanel.SetActive(true);
            }
        }
        else if (this.instantUnlocked)
        {
            // BuyLevel(true) adds a Level record and calls UpdateUI again, which now finds the
            // record and takes the unlocked branch.
            this.BuyLevel(true);
        }
        else
        {
            // The custom format #,0 groups thousands and Replace turns the commas into spaces, so
            // 1500000 shows as 1 500 000 where the culture's group separator is a comma.
            this.priceLabel.text = $"{this.price:#,0}".Replace(',', ' ');

            this.cardLabel.gameObject.SetActive(false);

            if (this.needCards > 0)
            {
                this.cardLabel.text = $"{this.needCards:#,0}".Replace(',', ' ');

                this.cardLabel.gameObject.SetActive(true);
            }

            this.lockedPanel.SetActive(true);
        }
    }

    public void StartLevel()
    {
        if (this.isTournament)
        {
            if (this.level != null)
            {
                // An owned tournament track still goes through the buy panel, with a cost of 1 and
                // BuyPlay as the callback; an unowned one uses BuyLevel and the full price.
                BuyPanel.instance.ShowPanel(BuyPlay, BuyPanel.ItemType.Track, 1, this.needCards, true);
            }
            else
            {
                BuyPanel.instance.ShowPanel(BuyLevel, BuyPanel.ItemType.Track, this.price, this.needCards, false);
            }
        }
        else if (this.level != null)
        {
            GameData.Data.collectDataPerDay.playedGames++;

            GameData.Data.collectData.playedGames++;

            // Each achievement fires only at its exact count, 1 through 10 and 20, and is reported
            // as 100 percent with the result ignored.
            if (GameData.Data.collectData.playedGames == 1)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_1", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 2)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_2", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 3)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_3", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 4)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_4", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 5)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_5", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 6)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_6", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 7)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_7", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 8)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_8", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 9)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_9", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 10)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_10", 100, success => { });
            }

            if (GameData.Data.collectData.playedGames == 20)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_PLAYED_20", 100, success => { });
            }

            // The preview sprite is read from the Image on the first child of this tile's first
            // child, so the tile hierarchy must keep that layout.
            MainMenu.instance.StartLevel(this.level, this.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite);
        }
        else
        {
            BuyPanel.instance.ShowPanel(BuyLevel, BuyPanel.ItemType.Track, this.price, this.needCards, false);
        }
    }

    public void BuyPlay(bool state)
    {
        // The counters rise only when the panel reports success.
        if (state == true)
        {
            GameData.Data.collectDataPerDay.playedInTournames++;

            GameData.Data.collectData.playedInTournames++;

            MainMenu.instance.StartLevel(this.level, this.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite);
        }
    }

    public void BuyLevel(bool state)
    {
        // BuyLevel sets no score thresholds itself; UpdateUI copies them in from the Inspector on
        // its next run.
        if (state == true)
        {
            Level levelItem = new Level();

            levelItem.codeName = this.codeName;

            levelItem.name = this.realName;

            levelItem.weather = this.levelWeather;

            levelItem.unlocked = true;

            GameData.Data.levels.Add(levelItem);

            GameData.SaveData();

            this.UpdateUI();
        }
    }

    /// <summary>
    /// Both entry points do the same thing: the mode comes from isTournament, not from which method
    /// is called.
    /// </summary>
    public void StartDrift()
    {
        this.StartLevel();
    }

    public void TimeDrift()
    {
        this.StartLevel();
    }
}
