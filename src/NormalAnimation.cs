using System.Collections;
using UnityEngine;

//播放一次就消失的动画（气球爆开）
public class NormalAnimation : MonoBehaviour
{
    public Animator MyAnimator;
    public string AnimationName = "Play";
    public float Duration = 0.3f;

    public void Play()
    {
        if (MyAnimator != null)
        {
            MyAnimator.Play(AnimationName, 0, 0);
        }
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(Duration);
        gameObject.SetActive(false);
    }
}
