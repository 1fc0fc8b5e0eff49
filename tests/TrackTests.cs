/*
 * Tests for the track card (LevelSelector), the track carousel (LevelSelect), and buying or
 * entering a track through the BuyPanel. The constructor builds the loading UI, a main menu with a
 * level image and a buy panel whose four labels share one Text. Card builds a "Port" track that
 * costs 12500 and the given number of cards, with medal scores of 100, 200 and 300, and a preview
 * image nested under a hidden child of the card.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrackTests : SceneTest
{
    readonly MainMenu menu;
    readonly BuyPanel buy;
    readonly Sprite picture = new Sprite();

    public TrackTests()
    {
        MakeLoading();
        menu = Make<MainMenu>();
        menu.levelImage = Make<Image>();
        buy = Make<BuyPanel>();
        buy.panel = Hidden();
        // One Text serves all four buy labels, so no label text is checked in this class.
        buy.titleLabel = buy.priceLabel = buy.cardsLabel = buy.messageLabel = Make<Text>();
    }

    LevelSelector Card(int cards = 3)
    {
        LevelSelector s = Make<LevelSelector>();
        (s.codeName, s.price, s.needCards, s.bronzeScore, s.silverScore, s.goldScore) = ("Port", 12500, cards, 100, 200, 300);
        (s.lockedPanel, s.tournamentPanel) = (Hidden(), Hidden());
        (s.priceLabel, s.cardLabel, s.prizeImage) = (Make<Text>(), Make<Text>(), Make<Image>());
        (s.bronzePrize, s.silverPrize, s.goldPrize) = (new Sprite(), new Sprite(), new Sprite());
        Image image = Make<Image>();
        image.sprite = picture;
        // The preview sits under an inactive child of the card. The tests expect menu.levelImage
        // to receive this sprite when the track starts.
        image.transform.SetParent(Hidden().transform);
        image.transform.parent.SetParent(s.transform);
        return s;
    }

    [Fact]
    public void LockedCardShowsPriceAndCardsUntilUnlocked()
    {
        LevelSelector s = Card();
        Engine.Step();
        Assert.True(s.lockedPanel.activeSelf);
        // The price uses a space thousands separator.
        Assert.Equal("12 500", s.priceLabel.text);
        Assert.Equal("3", s.cardLabel.text);
        Assert.True(s.cardLabel.gameObject.activeSelf);

        // With instant unlock, UpdateUI adds the track to the save as the only level, already
        // unlocked.
        s.instantUnlocked = true;
        s.UpdateUI();
        Assert.True(GameData.Data.levels.Single().unlocked);
        Assert.False(s.lockedPanel.activeSelf);
    }

    [Fact]
    public void ConfirmedBuyAddsTheTrackAsOwned()
    {
        LevelSelector s = Card();
        Engine.Step();
        GameData.AddMoney(20000);
        GameData.Data.profile.cards = 5;
        s.StartLevel();
        buy.Confirm();
        // 20000 - 12500 leaves 7500, and 5 - 3 cards leaves 2.
        Assert.Equal(7500, GameData.GetMoney());
        Assert.Equal(2, GameData.Data.profile.cards);
        Assert.Equal("Port", GameData.Data.levels.Single(l => l.unlocked).codeName);
        Assert.False(s.lockedPanel.activeSelf);
    }

    [Fact]
    public void OwnedTrackCountsAndLoadsItsScene()
    {
        // Already owned, so StartLevel counts a played game and loads the scene without going
        // through the buy dialog.
        GameData.Data.levels.Add(new Level { codeName = "Port" });
        LevelSelector s = Card();
        Engine.Step();

        s.StartLevel();
        Assert.Equal(1, GameData.Data.collectData.playedGames);
        Assert.Equal(1, GameData.Data.collectDataPerDay.playedGames);
        Assert.Same(picture, menu.levelImage.sprite);
        Assert.True(LoadingUI.instance.panel.activeSelf);
        RunUntil(() => Engine.loadedScene == "Port");
    }

    [Fact]
    public void CarouselClampsAtBothEnds()
    {
        LevelSelect c = Make<LevelSelect>();
        c.levels.AddRange(new[] { Hidden(), Hidden(), Hidden() });
        string Shown() => string.Concat(c.levels.Select(l => l.activeSelf ? 1 : 0));

        // Going back from the first track shows the first. Three steps forward stop at the last,
        // and one step back from there shows the middle.
        c.PrevTrack();
        Assert.Equal("100", Shown());
        c.NextTrack();
        c.NextTrack();
        c.NextTrack();
        Assert.Equal("001", Shown());
        c.PrevTrack();
        Assert.Equal("010", Shown());
    }

    [Fact]
    public void MedalShowsTheHighestTierReached()
    {
        var level = new Level { codeName = "Port", bronzeScore = 1 };
        GameData.Data.levels.Add(level);
        LevelSelector s = Card();
        // 99 is below bronze and shows no medal. Each threshold reached shows its own medal
        // sprite.
        foreach ((int score, Sprite medal) in new[] { (99, null), (100, s.bronzePrize), (200, s.silverPrize), (300, s.goldPrize) })
        {
            level.bestScore = score;
            s.UpdateUI();
            Assert.Equal(medal != null, s.prizeImage.gameObject.activeSelf);
            Assert.True(medal == null || medal == s.prizeImage.sprite);
        }
        // The card's bronze score of 100 has replaced the level's stored value of 1.
        Assert.Equal(100, level.bronzeScore);
    }

    [Fact]
    public void TournamentEntryCostsOne()
    {
        // GameMode 1 shows the tournament panel. Entry goes through the buy dialog and costs 1
        // money: 5 → 4.
        PlayerPrefs.SetInt("GameMode", 1);
        GameData.Data.levels.Add(new Level { codeName = "Port" });
        GameData.AddMoney(5);
        LevelSelector s = Card(0);
        Engine.Step();
        Assert.True(s.tournamentPanel.activeSelf);

        s.StartLevel();
        buy.Confirm();
        Assert.Equal(4, GameData.GetMoney());
        Assert.Equal(1, GameData.Data.collectData.playedInTournames);
        Assert.Same(picture, menu.levelImage.sprite);
        RunUntil(() => Engine.loadedScene == "Port");
    }
}
