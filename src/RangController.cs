using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Rank
{
    public int needXP;
    public string description;
    public Sprite rankImage;
}

/// <summary>
/// The player ranks, in order; a rank's id is its index.
/// </summary>
public class RangController : MonoBehaviour
{
    public static RangController instance;

    public List<Rank> ranks = new List<Rank>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// An id past the last rank gives the last rank.
    /// </summary>
    public Rank GetRankAtID(int id)
    {
        return ranks[Mathf.Clamp(id, 0, ranks.Count - 1)];
    }
}
