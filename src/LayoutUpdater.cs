/*
 * Every frame, sets this object's horizontal layout spacing to 40 plus the sine of the previous
 * frame's duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutUpdater : MonoBehaviour
{
    HorizontalLayoutGroup layoutGroup;

    void Awake()
    {
        layoutGroup = GetComponent<HorizontalLayoutGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        layoutGroup.spacing = 40 + Mathf.Sin(Time.deltaTime);
    }
}
