/*
 * On awake, spawns one copy of the wheel prefab under each wheel transform that the Axles
 * component on the same GameObject lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarWheelModification : MonoBehaviour
{
    public GameObject wheelPrefab;
    
    Axles axles;
    public List<Visual> rims = new List<Visual>();
    public List<Visual> tires = new List<Visual>();

    private void Awake()
    {
        // Axles must sit on this same GameObject; otherwise GetComponent returns null and reading
        // allWheels below throws.
        axles = GetComponent<Axles>();
        for (int i = 0; i < axles.allWheels.Length; i++)
        {
            GameObject wheel = Instantiate(wheelPrefab);
            // Without keeping its world position, the wheel goes where its wheel is.
            wheel.transform.SetParent(axles.allWheels[i].transform, false);
        }
    }

    void LoadInfo()
    {
        
    }


}
