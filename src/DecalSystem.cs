using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrapper so JsonUtility can serialize the list of decal ids.
/// </summary>
[System.Serializable]
public class Decals
{
    public List<int> ids = new List<int>();
}

/// <summary>
/// The decals placed on a car: copies of decalPrefab, each given the texture of its id.
/// </summary>
public class DecalSystem : MonoBehaviour
{
    public DecalController decalPrefab;

    /// <summary>
    /// The decal textures, indexed by DecalElement.id.
    /// </summary>
    public List<Texture2D> textures = new List<Texture2D>();

    Decals decals = new Decals();
    List<DecalController> placed = new List<DecalController>();

    public void AddDecal(int id)
    {
        DecalController decal = Instantiate(decalPrefab);
        decal.transform.SetParent(transform, false);
        decal.gameObject.SetActive(true);
        decal.SetTexture(textures[id]);

        placed.Add(decal);
        decals.ids.Add(id);
    }

    public void SaveDecals()
    {
        CarData carData = GameData.Data.cars.Find(x => x.id == GameData.Data.profile.selectedCarID);
        carData.carDecals = JsonUtility.ToJson(decals);
        GameData.SaveData();
    }

    public void LoadDecals()
    {
        RemoveDecals();
        CarData carData = GameData.Data.cars.Find(x => x.id == GameData.Data.profile.selectedCarID);
        if (carData != null && !string.IsNullOrEmpty(carData.carDecals))
        {
            foreach (int id in JsonUtility.FromJson<Decals>(carData.carDecals).ids)
            {
                AddDecal(id);
            }
        }
    }

    public void RemoveDecals()
    {
        foreach (DecalController decal in placed)
        {
            Destroy(decal.gameObject);
        }
        placed.Clear();
        decals = new Decals();
    }
}
