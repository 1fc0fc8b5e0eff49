/*
 * Asks the player to confirm a purchase or play fee and hands the answer to a callback. ShowPanel
 * stores the callback and both costs and opens the panel, so it must run before Confirm or Cancel.
 * Either of those closes the panel and answers, but Confirm does so only once money and cards both
 * suffice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Confirms a purchase, or an entry fee to play, and answers the caller with the player's choice.
/// </summary>
public class BuyPanel : MonoBehaviour
{
    public static BuyPanel instance;

    public enum ItemType
    {
        Car,
        Track
    }

    public GameObject panel;
    public Text titleLabel;
    public Text priceLabel;
    public Text cardsLabel;
    public Text messageLabel;

    Action<bool> callback;
    int price;
    int needCards;

    void Awake()
    {
        instance = this;
    }

    public void ShowPanel(Action<bool> callback, ItemType itemType, int price, int needCards, bool isPlay)
    {
        this.callback = callback;
        this.price = price;
        this.needCards = needCards;

        titleLabel.text = isPlay ? "PLAY" : "BUY " + itemType.ToString().ToUpper();
        // Thousands are grouped with spaces: 12500 shows as 12 500 when the culture groups with
        // commas.
        priceLabel.text = string.Format("{0:#,0}", price).Replace(',', ' ');
        cardsLabel.text = needCards.ToString();
        messageLabel.text = string.Empty;
        panel.SetActive(true);
    }

    public void Confirm()
    {
        // On a shortage the panel stays open and the callback is not called.
        if (GameData.GetMoney() < price || GameData.Data.profile.cards < needCards)
        {
            messageLabel.text = "NOT ENOUGH MONEY OR CARDS";
            return;
        }

        GameData.AddMoney(-price);
        GameData.Data.profile.cards -= needCards;
        panel.SetActive(false);
        callback(true);
    }

    public void Cancel()
    {
        panel.SetActive(false);
        callback(false);
    }
}
