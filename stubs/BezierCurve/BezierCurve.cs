// Stand-in for the Bezier curve package: the component type that a field names, with no members.
using UnityEngine;

public class BezierCurve : MonoBehaviour { }
