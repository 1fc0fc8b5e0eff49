/*
 * Switches between the menu's screens and starts a track. ChangePanel shows only the panel whose
 * list index equals the enum value, so the panels list must follow the Panels order. StartLevel
 * shows the track's image and the loading panel, waits one second, then loads the scene named by
 * the track's codeName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;

    /// <summary>
    /// The menu's screens, in the order of the panels list.
    /// </summary>
    public enum Panels
    {
        Main,
        Garage,
        Tracks,
        Profile
    }

    public List<GameObject> panels = new List<GameObject>();

    public Image levelImage;

    void Awake()
    {
        instance = this;
    }

    public void ChangePanel(Panels panel)
    {
        for (int i = 0; i < panels.Count; i++)
        {
            panels[i].SetActive(i == (int)panel);
        }
    }

    public void StartLevel(Level level, Sprite sprite)
    {
        levelImage.sprite = sprite;
        StartCoroutine(IStartLevel(level));
    }

    IEnumerator IStartLevel(Level level)
    {
        LoadingUI.instance.Show();
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(level.codeName);
    }
}
