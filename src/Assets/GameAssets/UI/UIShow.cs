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
        foreach (var VARIABLE in AllNeedAnimationUI)
        {
            VARIABLE.aim.DOAnchorPos(VARIABLE.Aimpoint, VARIABLE.Time).SetEase(Ease.OutBack);
        }
        ShowAction.Invoke();
    }
}
