using System;
using UnityEngine;

//UI出现时移动到的位置和用时
[Serializable]
public class AuiAimpoint
{
    public RectTransform aim;
    public Vector2 Aimpoint;
    public float Time;
}
