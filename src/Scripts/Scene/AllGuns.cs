/*
 * Serializable holder for one weapon's list of sprite objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//一把武器的所有精灵
[Serializable]
public class AllGuns
{
    public List<GameObject> spirte = new List<GameObject>();
}
