/*
 * A UnityEvent carrying a Zombie, serializable so Inspector can assign listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
[Serializable]
public class OnDieAdditive : UnityEvent<Zombie> { }
