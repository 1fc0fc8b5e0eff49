/*
 * Ends the drift on impacts faster than 5 units per second.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour
{
    public void OnCollisionEnter (Collision collision)
    {
        if (collision.relativeVelocity.magnitude > 5f)
        {
            DriftUI.instance.LoseDrift();
        }
    }
}
