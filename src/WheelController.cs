using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wheel model with every rim and tyre it can show.
/// </summary>
public class WheelController : MonoBehaviour
{
    public List<GameObject> rims = new List<GameObject>();
    public List<GameObject> tyres = new List<GameObject>();

    public void SetType(int rim, int tyre, float width)
    {
        for (int i = 0; i < rims.Count; i++)
        {
            rims[i].SetActive(i == rim);
        }
        for (int i = 0; i < tyres.Count; i++)
        {
            tyres[i].SetActive(i == tyre);
        }

        transform.localScale = new Vector3(width, transform.localScale.y, transform.localScale.z);
    }
}
