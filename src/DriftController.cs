/*
 * Measures each physics step the signed angle, in degrees, between the car's facing and its
 * direction of travel.
 */
using UnityEngine;
using UnityEngine.UI;
public class DriftController: MonoBehaviour
{
    [SerializeField]
    Wheel rlWheel;
    [SerializeField]
    Wheel rrWheel;

    Rigidbody rb;

    [SerializeField]
    float minSpeed = 10f;
    [SerializeField]
    float sideWayGrip = 1f;
    [SerializeField]
    float grip = 1f;
    [SerializeField]
    float driftAng = 1f;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        float da = 0;
        CalcDriftAngle(out da);
    }

    void CalcDriftAngle(out float angle)
    {
        Vector3 fwd = transform.forward;
        Vector3 mvDir = rb.velocity;
        // At rest the direction stays zero, and so does the angle.
        mvDir *= rb.velocity.magnitude > 0 ? 1f / rb.velocity.magnitude : 0f;

        float d = Vector3.Dot(mvDir, fwd);
        // The up part of the cross product gives the side of travel, and Atan2 against the forward
        // dot yields -180 to 180. Travel to the car's right gives +90, and straight backward gives
        // 180.
        float cross = Vector3.Dot(Vector3.up, Vector3.Cross(fwd, mvDir));

        angle = Mathf.Atan2(cross, d) * 180 / Mathf.PI;
    }
}
