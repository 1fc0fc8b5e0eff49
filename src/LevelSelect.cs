/*
 * Shows one level object at a time, stepping a clamped index forward or back, then hiding every
 * entry but the selected one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSelect : MonoBehaviour
{
    public List<GameObject> levels = new List<GameObject>();
    int currentSelectedTrackID;

    public void NextTrack()
    {
        currentSelectedTrackID++;
        if (currentSelectedTrackID >= levels.Count)
        {
            // With three levels, index 3 clamps back to 2; no wrapping.
            currentSelectedTrackID = levels.Count - 1;
        }

        UpdateUI();
    }

    public void PrevTrack()
    {
        currentSelectedTrackID--;
        if (currentSelectedTrackID < 0)
        {
            currentSelectedTrackID = 0;
        }

        UpdateUI();
    }

    public void UpdateUI()
    {
        for (int i = 0; i < levels.Count; i++)
        {
            levels[i].SetActive(false);
        }

        // Requires a non-empty list; the index starts at 0.
        levels[currentSelectedTrackID].SetActive(true);
    }
}
