/*
 * On each enable, this tweens every listed RectTransform to its target anchored position with
 * OutBack easing, over that entry's own time. ShowAction is invoked straight away, without waiting
 * for the tweens to finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
public class UIShow : MonoBehaviour
{
    public List<AuiAimpoint> AllNeedAnimationUI;
    public UnityEvent ShowAction;
    private void OnEnable()
    {
        foreach (var item in AllNeedAnimationUI)
        {
            item.aim.DOAnchorPos(item.Aimpoint, item.Time).SetEase(Ease.OutBack);
        }
        ShowAction.Invoke();
    }
}
