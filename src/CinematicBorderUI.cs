using UnityEngine;

/// <summary>
/// The black bars at the top and bottom of the screen during the race intro.
/// </summary>
public class CinematicBorderUI : MonoBehaviour
{
    public static CinematicBorderUI instance;

    public GameObject topBorder;
    public GameObject bottomBorder;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        topBorder.SetActive(true);
        bottomBorder.SetActive(true);
    }

    public void Hide()
    {
        topBorder.SetActive(false);
        bottomBorder.SetActive(false);
    }
}
