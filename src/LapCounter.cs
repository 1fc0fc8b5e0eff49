/*
 * Start/finish trigger that also drives the checkpoint order. Awake makes its own transform the
 * first expected checkpoint. When the car passes it while it is expected, a lap counts only if
 * every listed checkpoint has been marked used, and all the marks are then cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class LapCounter : MonoBehaviour
{
    public static LapCounter instance;

    public Transform currentCheckpoint;

    public float currentCheckpointSpeed;

    public Transform nextCheckpoint;

    public List<LapCheckPoint> checkpoins = new List<LapCheckPoint>();

    public List<float> maxSpeed = new List<float>();

    private void Awake()
    {
        instance = this;

        this.currentCheckpoint = this.transform;
    }

    /// <summary>
    /// Editor helper that chains each checkpoint to the next one in list order; the last
    /// checkpoint's nextCheckpoint is left as it was.
    /// </summary>
    [ContextMenu("Set next checkpoints")]
    private void SetNextCheckpoints()
    {
        for (int i = 0; i < this.checkpoins.Count; i++)
        {
            if (i < this.checkpoins.Count - 1)
            {
                this.checkpoins[i].nextCheckpoint = this.checkpoins[i + 1].transform;
            }
        }
    }

    [ContextMenu("Set max speed")]
    private void SetMaxSpeed()
    {
        for (int i = 0; i < this.checkpoins.Count; i++)
        {
            this.checkpoins[i].maxSpeed = this.maxSpeed[i] + 10f;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Car" && this.transform == LapCounter.instance.currentCheckpoint)
        {
            this.currentCheckpoint = this.nextCheckpoint;

            int usedCount = 0;

            for (int i = 0; i < this.checkpoins.Count; i++)
            {
                if (this.checkpoins[i].used == true)
                {
                    usedCount++;
                }
            }

            if (usedCount == this.checkpoins.Count)
            {
                for (int j = 0; j < this.checkpoins.Count; j++)
                {
                    this.checkpoins[j].used = false;
                }

                GameController.instance.NewLap();
            }
        }
    }
}
