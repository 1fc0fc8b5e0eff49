/*
 * Records a car's run for a level and replays the best one as a ghost. Recording samples position,
 * rotation and drift score each physics step until stop is set. SaveRecordData keeps the run only
 * if none is saved or its end score is higher. LoadData reads the best run and hides the object.
 * Replay feeds one frame per step while Update eases the transform toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Parallel lists with one entry per physics step; index i in each list is the same moment.
/// </summary>
[System.Serializable]
public class RecordData
{
    public float endScore;
    public List<float> score = new List<float>();
    public List<Vector3> carPos = new List<Vector3>();
    public List<Quaternion> carRot = new List<Quaternion>();
}
public class CarRecorder: MonoBehaviour
{
    RecordData recordData;
    public bool stop;

    Vector3 pos;
    Quaternion rot;
    public bool replay;
    public void Record()
    {
        Debug.Log("Start recording");
        // A second Record call restarts with an empty RecordData instead of running two recorders.
        StopAllCoroutines();
        StartCoroutine(IRecorder());
    }

    public IEnumerator IRecorder()
    {
        recordData = new RecordData();


        var carDrift = GetComponent<CarDriftCalc>();
        while (true)
        {
            recordData.carPos.Add(transform.position);
            recordData.carRot.Add(transform.rotation);
            recordData.score.Add(carDrift.score);

            yield return new WaitForFixedUpdate();
            // Cleared once seen, so it ends only this loop and not the next recording or replay.
            if (stop)
            {
                stop = false;
                break;
            }
        }
    }

    public void SaveRecordData()
    {
        if (recordData != null)
        {
            recordData.endScore = GameController.instance.driftScore;
            string json = JsonUtility.ToJson(recordData);
            string best = PlayerPrefs.GetString("RecordData" + GameController.instance.levelName);
            if(best == string.Empty)
            {
                PlayerPrefs.SetString("RecordData" + GameController.instance.levelName, json);
            }
            else
            {
                RecordData savedRecord = JsonUtility.FromJson<RecordData>(best);
                // A tie keeps the saved run.
                if(savedRecord.endScore < recordData.endScore)
                {
                    PlayerPrefs.SetString("RecordData" + GameController.instance.levelName, json);
                }
            }
        }
    }

    public void Replay()
    {
        StopAllCoroutines();
        StartCoroutine(IReplay());
        
    }

    public void Update()
    {
        if (replay)
        {
            // At 60 fps the factor is about 0.17, so each frame covers a sixth of the gap to the
            // latest sample.
            transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime * 10);
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * 10);
        }
    }

    public void LoadData()
    {
        string json = PlayerPrefs.GetString("RecordData" + GameController.instance.levelName);
        recordData = JsonUtility.FromJson<RecordData>(json);

        Debug.Log("Ghost Data loading");

        gameObject.SetActive(false);
    }

    public IEnumerator IReplay()
    {
        Debug.Log("Starting replay");

        if (recordData == null)
        {
            gameObject.SetActive(false);
            yield break;
        }

        GameController.instance.ActiveGhostUI();

        replay = true;
        int frame = 0;
        while (true)
        {
            pos = recordData.carPos[frame];
            rot = recordData.carRot[frame];

            GameController.instance.ghostScore = recordData.score[frame];

            frame++;
            if (frame > recordData.carPos.Count - 1)
            {
                break;
            }

            yield return new WaitForFixedUpdate();
            if (stop)
            {
                stop = false;
                break;
            }
        }
    }

}
