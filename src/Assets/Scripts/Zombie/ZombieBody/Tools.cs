/*
 * A component whose Init only re-enables its assigned SpriteRenderer, so MySprite must be set
 * first.
 */
using UnityEngine;

//护甲（路障……）：挂在肢体上，近战和冲刺先打中它
public class Tools : MonoBehaviour
{
    public SpriteRenderer MySprite;

    //重新穿上护甲
    public void Init()
    {
        MySprite.enabled = true;
    }
}
