using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The countdown before a race: counts down from count, one step per given seconds, then hides.
/// </summary>
public class Timer : MonoBehaviour
{
    public static Timer instance;

    public Text label;

    void Awake()
    {
        instance = this;
    }

    public void Play(int count, float seconds)
    {
        StopAllCoroutines();
        StartCoroutine(IPlay(count, seconds));
    }

    IEnumerator IPlay(int count, float seconds)
    {
        label.gameObject.SetActive(true);
        for (int i = count; i > 0; i--)
        {
            label.text = i.ToString();
            yield return new WaitForSeconds(seconds);
        }
        label.gameObject.SetActive(false);
    }
}
