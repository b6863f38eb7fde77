/*
 * Per-waypoint pause settings: the chance to stop, the base stop time and its variation.
 */
using UnityEngine;

public class PatrolWaypoint : MonoBehaviour
{
    public float StopProbability = 0.5f; // 停留概率，范围在0到1之间  
    public float StopDuration = 3.0f; // 停留时间  
    public float StopDurationVariation = 2.0f; // 停留时间的变化范围
}
