//肢体断开时告诉僵尸的部位
public enum BodyType
{
    /// <summary>
    /// Value 0; the scenes pass it for limbs built without a hinge joint.
    /// </summary>
    Null,
    Head,
    Body,
    Foot1,
    Foot2
}
