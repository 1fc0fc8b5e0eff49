/*
 * Registers itself so other scripts can open the loading panel through instance.
 */
using UnityEngine;

public class LoadingUI : MonoBehaviour
{
    public static LoadingUI instance;

    public GameObject panel;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        panel.SetActive(true);
    }
}
