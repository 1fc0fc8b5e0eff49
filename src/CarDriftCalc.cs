/*
 * Scores drifting each frame while the game isn't paused. It measures the signed angle between
 * heading and velocity and converts speed to km/h. When a LapCounter exists, it brakes
 * automatically above the next checkpoint's speed and respawns the car after three seconds of
 * moving away from the checkpoint. While drift is allowed and the car isn't flagged wrong-way,
 * each frame above 20 km/h, in a gear above 1 and past 10 degrees adds the multiplier to the
 * score. A side switch after a swing over 30 degrees raises the multiplier, and the daily and
 * all-time records in GameData are raised along the way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarDriftCalc : MonoBehaviour
{
    private Rigidbody rb;
    /// <summary>
    /// Starts at 1, grows by one per side switch, and returns to 1 when the drift ends.
    /// </summary>
    public float multipiler = 1;
    public float score;
    private bool allowDrift = true;
    public bool inDrift;
    private Wheel leftRearWheel;
    private Wheel rightRearWheel;
    private Drivetrain drivetrain;
    private AxisCarController axis;
    /// <summary>
    /// Largest absolute angle in the current swing; a side switch only counts once this passes 30,
    /// and it is then reset to 0.
    /// </summary>
    public float currentMaxAngle;
    /// <summary>
    /// 1 after a positive-angle drift frame, -1 after a negative one, 0 before the first.
    /// </summary>
    public float lastDriftDir;
    private float stopDriftTime;
    public bool wrongWay;
    public float driftAng;
    private float lastDist = 0;
    private float wrongWayTime;

    public float rayPower = 100;

    public float speed = 0;
    public BezierCurve curve;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        leftRearWheel = GetComponent<Axles>().rearAxle.leftWheel;
        rightRearWheel = GetComponent<Axles>().rearAxle.rightWheel;
        axis = GetComponent<AxisCarController>();
        drivetrain = GetComponent<Drivetrain>();
    }

    void Update()
    {
        if (!GameData.isGamePaused)
        {
            driftAng = 0;

            CalcDriftAngle(out driftAng);

            // m/s times 3.6 gives km/h, e.g. 10 m/s reads as 36.
            speed = rb.velocity.magnitude * 3.6f;

            if (LapCounter.instance != null)
            {
                var targ = LapCounter.instance.currentCheckpoint;
                // A checkpoint speed of 50 gives a target of 70; at 90 km/h the brake input is
                // (90-70)/10 = 2, clamped to 1. A checkpoint speed of 20 gives exactly 40, which
                // fails the check below, so no auto brake.
                var targSpeed = LapCounter.instance.currentCheckpointSpeed + 20;

                if (speed > targSpeed && targSpeed > 40)
                {
                    print("Auto brake");
                    axis.brakeInput = Mathf.Clamp((speed - targSpeed) / 10f, 0f, 1f);
                }

                if (targ != null)
                {
                    if (GameController.instance.gameMode != GameController.GameMode.JustDrift)
                    {
                        var dist = Vector3.Distance(transform.position, targ.position);
                        // lastDist starts at 0, so the first frame counts as moving away unless
                        // the car sits on the checkpoint. The flag is raised after 1 second of
                        // this and the car respawns after 3.
                        if (dist > lastDist || dist > 200)
                        {
                            wrongWayTime += Time.deltaTime;
                            if (wrongWayTime > 1)
                            {
                                wrongWay = true;
                            }
                            if (wrongWayTime > 3)
                            {
                                wrongWayTime = 0;
                                wrongWay = false;
                                GameController.instance.Respawn();
                            }
                        }
                        else
                        {
                            wrongWay = false;
                            wrongWayTime = 0;
                        }
                        lastDist = dist;
                    }
                }
            }

            if (allowDrift && !wrongWay)
            {
                if (rb.velocity.magnitude * 3.6 > 20 && drivetrain.gear > 1)
                {
                    if (Mathf.Abs(driftAng) > 10)
                    {
                        // E.g. a frame at -35 degrees sets currentMaxAngle to 35, and a next frame
                        // at +15 passes this check, raising the multiplier from 1 to 2.
                        if (driftAng > 0 && lastDriftDir == -1 && currentMaxAngle > 30)
                        {
                            currentMaxAngle = 0;
                            multipiler++;
                        }
                        if (driftAng < 0 && lastDriftDir == 1 && currentMaxAngle > 30)
                        {
                            currentMaxAngle = 0;
                            multipiler++;
                        }
                        stopDriftTime = 0;
                        inDrift = true;
                        if (driftAng > 0) { lastDriftDir = 1; }
                        else { lastDriftDir = -1; }
                        // Score is added once per frame, not per second; at multiplier 3 each
                        // drifting frame adds 3.
                        score += 1 * multipiler;
                    }
                    else
                    {
                        // Below 10 degrees at speed the drift survives 4 seconds, while below
                        // speed or in first gear it survives only 2.
                        stopDriftTime += Time.deltaTime;
                        if (stopDriftTime > 4)
                        {
                            inDrift = false;
                            currentMaxAngle = 0;
                            multipiler = 1;
                        }
                    }

                    // Records are stored as int, so the fractional part of score is dropped.
                    if (multipiler > GameData.Data.collectDataPerDay.maxDriftMultiply)
                    {
                        GameData.Data.collectDataPerDay.maxDriftMultiply = (int)multipiler;
                    }
                    if (score > GameData.Data.collectDataPerDay.maxDriftScore)
                    {
                        GameData.Data.collectDataPerDay.maxDriftScore = (int)score;
                    }
                    if (multipiler > GameData.Data.collectData.maxDriftMultiply)
                    {
                        GameData.Data.collectData.maxDriftMultiply = (int)multipiler;
                    }
                    if (score > GameData.Data.collectData.maxDriftScore)
                    {
                        GameData.Data.collectData.maxDriftScore = (int)score;
                    }

                    if (Mathf.Abs(driftAng) > currentMaxAngle)
                    {
                        currentMaxAngle = Mathf.Abs(driftAng);
                    }
                }
                else
                {
                    stopDriftTime += Time.deltaTime;
                    if (stopDriftTime > 2)
                    {
                        inDrift = false;
                        currentMaxAngle = 0;
                        multipiler = 1;
                    }
                }
            }
        }
    }

    public void DriftEndDelay()
    {
        // Stopping earlier coroutines makes a repeated call restart the full two seconds instead
        // of letting an older wait re-enable drift early.
        StopAllCoroutines();
        StartCoroutine(IWaitAllowDrift());
    }

    IEnumerator IWaitAllowDrift()
    {
        allowDrift = false;
        yield return new WaitForSeconds(2f);
        allowDrift = true;
    }

    void CalcDriftAngle(out float angle)
    {
        Vector3 heading = transform.forward;
        Vector3 velocity = rb.velocity;
        // Normalises velocity; a stopped car gives a zero vector, both dot products become 0, and
        // Atan2(0, 0) yields 0 degrees.
        velocity *= rb.velocity.magnitude > 0 ? 1f / rb.velocity.magnitude : 0f;
        float dotForward = Vector3.Dot(velocity, heading);
        // In Unity's axes, velocity to the right of heading gives a positive up component, e.g. 45
        // degrees right gives dotUp and dotForward both about 0.707 and an angle of 45.
        float dotUp = Vector3.Dot(Vector3.up, Vector3.Cross(heading, velocity));
        angle = Mathf.Atan2(dotUp, dotForward) * 180.0f / Mathf.PI;
    }
}
