/*
 * Pairs a callback with a duration and an optional kill callback, recording the game time at
 * construction as the start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public struct TimeAction
{
    public float BeginTime;
    public float DurationTime;
    public UnityAction action;
    public UnityAction KillAction;
    public TimeAction(float DurationTime, UnityAction action,UnityAction KillAction = null)
    {
        this.DurationTime = DurationTime;
        this.action = action;
        this.KillAction = KillAction;
        // Time.time, so the start is creation time, not first use.
        BeginTime = Time.time;
    }
}
