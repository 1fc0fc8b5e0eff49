/*
 * Checkpoint trigger. When a car enters while this is the expected checkpoint, it marks itself
 * used, logs the car's speed into LapCounter in km/h (m/s times 3.6), and passes the expected role
 * to nextCheckpoint. The finish checkpoint also counts a lap.
 */
using UnityEngine;

public class LapCheckPoint : MonoBehaviour
{
    public bool used;
    public bool isFinish;
    public float maxSpeed;
    public Transform nextCheckpoint;

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car" && this.transform == LapCounter.instance.currentCheckpoint)
        {
            this.used = true;

            LapCounter.instance.maxSpeed.Add(other.transform.root.gameObject.GetComponent<Rigidbody>().velocity.magnitude * 3.6f);

            LapCounter.instance.currentCheckpoint = this.nextCheckpoint;

            LapCounter.instance.currentCheckpointSpeed = this.maxSpeed;

            if (this.isFinish == true)
            {
                GameController.instance.NewLap();
            }
        }
    }
}
