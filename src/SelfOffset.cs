using System;

//僵尸检测墙和地面的射线偏移
[Serializable]
public class SelfOffset
{
    /// <summary>
    /// Left and Right set the ray x offsets. Body and Foot set the heights of the wall and ground
    /// rays.
    /// </summary>
    public float LeftPosOffset;
    public float RightPosOffset;
    public float BodyOffset;
    public float FootOffset;
}
