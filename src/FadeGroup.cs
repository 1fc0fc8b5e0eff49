using System.Collections;
using UnityEngine;

/// <summary>
/// Fades a UI group in or out through its CanvasGroup, by step per frame.
/// </summary>
public class FadeGroup : MonoBehaviour
{
    public void UnFade(float step)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(IFade(step));
    }

    public void Fade(float step)
    {
        StopAllCoroutines();
        StartCoroutine(IFade(-step));
    }

    IEnumerator IFade(float step)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        while (step > 0 ? group.alpha < 1 : group.alpha > 0)
        {
            group.alpha = Mathf.Clamp01(group.alpha + step);
            yield return null;
        }

        // A faded-out group is hidden.
        if (step < 0)
        {
            gameObject.SetActive(false);
        }
    }
}
