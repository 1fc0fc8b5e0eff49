/*
 * Switches between a car-following camera and fixed track cameras, with the K key toggling the
 * mode. In track mode each frame enables the track camera nearest the car and turns off the one
 * shown before. Leaving track mode turns that camera off and forgets it. The car is read once in
 * Start from the game controller, so it must be set there by then.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraManager: MonoBehaviour
{
    [SerializeField]
    GameObject mainCarCamera;
    GameObject car;
    GameObject activedCam;

    [SerializeField]
    List<GameObject> trackCameras = new List<GameObject>();

    public bool trackCameraActived;
    GameObject lastActiveCam;

    void Start()
    {
        car = GameController.instance.car;
    }

    public void CalcDistance()
    {
        // The large starting value lets the first camera always win. On equal distances the
        // earlier list entry is kept.
        float distance = 999999;
        GameObject camera = null;
        foreach(GameObject go in trackCameras)
        {
            float d = Vector3.Distance(car.transform.position, go.transform.position);
            if (d < distance)
            {
                distance = d;
                camera = go;
            }
        }
        activedCam = camera;
        ReactiveCam();
    }


    public void ReactiveCam()
    {
        // Acts only when the nearest camera changes, so the same camera is not toggled every
        // frame.
        if (activedCam != lastActiveCam)
        {
            if (lastActiveCam != null)
            {
                lastActiveCam.SetActive(false);
            }

            activedCam.SetActive(true);
            lastActiveCam = activedCam;
        }
    }

    void Update()
    {
        if (trackCameraActived)
        {
            CalcDistance();
            mainCarCamera.SetActive(false);
        }
        else
        {
            mainCarCamera.SetActive(true);
            if (lastActiveCam != null)
            {
                lastActiveCam.SetActive(false);
                lastActiveCam = null;
            }
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            trackCameraActived = !trackCameraActived;
        }
    }
}
