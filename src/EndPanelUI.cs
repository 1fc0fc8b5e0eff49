/*
 * Fills the end-of-race panel from GameController's score and time and raises the track's best
 * score. Each call adds one win to both win counters, then saves the record data and the player's
 * data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel shown when a race ends.
/// </summary>
public class EndPanelUI : MonoBehaviour
{
    public Text scoreLabel;
    public Text timeLabel;
    public Text bestScoreLabel;

    public void UpdateUI()
    {
        GameController game = GameController.instance;
        int score = (int)game.driftScore;

        scoreLabel.text = string.Format("{0:#,0}", score).Replace(',', ' ');
        // 83.5 seconds shows as 01:23.50.
        timeLabel.text = TimeSpan.FromSeconds(game.currentTime).ToString(@"mm\:ss\.ff");

        Level level = GameData.Data.levels.Find(x => x.codeName == game.levelName);
        // A track missing from the saved list leaves the best-score label as it was.
        if (level != null)
        {
            level.bestScore = Math.Max(score, level.bestScore);
            bestScoreLabel.text = string.Format("{0:#,0}", level.bestScore).Replace(',', ' ');
        }

        GameData.Data.collectDataPerDay.winGames++;
        GameData.Data.collectData.winGames++;

        game.SaveRecordData();
        GameData.SaveData();
    }
}
