/*
 * Fills the profile screen from GameData, upper-casing the nickname, the current rank's name, XP
 * against the next rank's requirement and a block of collected totals. It shows either a sign-out
 * or a sync button depending on the stored signed-in flag. Both buttons sign out of Preloader.auth
 * when it exists, reset the stored email, password and flag, and return to the Auth scene after a
 * one-second loading overlay. Only sign-out also clears GameData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ProfileInfo : MonoBehaviour
{
    [SerializeField]
    private Image previewImage;
    [SerializeField]
    private Text nickName;
    [SerializeField]
    private Text rank;
    [SerializeField]
    private Text currentXP;
    [SerializeField]
    private Text nextRankXP;
    [SerializeField]
    private Image rankXpSlider;
    [SerializeField]
    private Text allUserInfo;

    public GameObject signOutButton;
    public GameObject syncButton;

    public static float Map(float value, float fromSource, float toSource, float fromTarget, float toTarget)
    {
        // Linear rescale, e.g. Map(5, 0, 10, 0, 100) gives 50; equal source bounds make the float
        // division give infinity or NaN.
        return (value - fromSource) / (toSource - fromSource) * (toTarget - fromTarget) + fromTarget;
    }

    [ContextMenu("Test Update")]
    public void UpdateUI()
    {
        var data = GameData.Data.collectData;
        string allColData = string.Empty;

        allColData += "Collected Money: " + data.collectedMoney + "\n";
        allColData += "Collected Fuel: " + data.collectedFuel + "\n";
        allColData += "Collected Cards: " + data.collectedCards + "\n";
        allColData += "Unlocked Levels: " + data.unlockedLevels + "\n";
        allColData += "Played in Roulette: " + data.playedRoulete + "\n";
        allColData += "Played Games: " + data.playedGames + "\n";
        allColData += "Ended Games: " + data.winGames + "\n";
        allColData += "Played In Tournames: " + data.playedInTournames + "\n";
        allColData += "Max Drift Multiply: " + data.maxDriftMultiply + "\n";
        allColData += "Max Drift Score: " + data.maxDriftScore + "\n";
        allColData += "Ranks Upped: " + data.ranksUpped + "\n";


        nickName.text = GameData.Data.profile.nickname.ToUpper();
        var currentRank = RangController.instance.GetRankAtID(GameData.Data.profile.rank);
        // The rank after the current id supplies the XP target shown and the slider's full mark.
        var nextRank = RangController.instance.GetRankAtID(GameData.Data.profile.rank + 1);
        currentXP.text = GameData.Data.profile.xp + "XP";
        nextRankXP.text = nextRank.needXP + "XP";
        rank.text = currentRank.description.ToUpper();

        // Total XP is divided by the next rank's need, e.g. 300 of 1000 fills 0.3; the float cast
        // keeps the fraction.
        rankXpSlider.fillAmount = (float)GameData.Data.profile.xp / nextRank.needXP;
        allUserInfo.text = allColData.ToUpper();
        previewImage.sprite = currentRank.rankImage;

        // Both buttons are hidden first so that exactly one is shown after the check.
        signOutButton.SetActive (false);
        syncButton.SetActive(false);

        // GetInt returns 0 for a missing key, so a player who never signed in sees the sync
        // button.
        if (PlayerPrefs.GetInt("IsSigned") == 0)
        {
            syncButton.SetActive(true);
        }
        else
        {
            signOutButton.SetActive(true);
        }
    }

    public void SignOut()
    {
        StartCoroutine(ISignOut());
    }

    IEnumerator ISignOut()
    {
        if (Preloader.auth != null)
        {
            Preloader.auth.SignOut();
        }
        GameData.Clear();
        PlayerPrefs.SetString("EMAIL", string.Empty);
        PlayerPrefs.SetString("PASSWORD", string.Empty);
        PlayerPrefs.SetInt("IsSigned", 0);

        LoadingUI.instance.Show();

        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("Auth");
    }

    public void Sync()
    {
        StartCoroutine(ISync());
    }

    IEnumerator ISync()
    {
        if (Preloader.auth != null)
        {
            Preloader.auth.SignOut();
        }
        // GameData is left as it is here, unlike in ISignOut.
        PlayerPrefs.SetString("EMAIL", string.Empty);
        PlayerPrefs.SetString("PASSWORD", string.Empty);
        PlayerPrefs.SetInt("IsSigned", 0);

        LoadingUI.instance.Show();

        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("Auth");
    }
}
