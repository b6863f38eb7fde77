using System.Collections.Generic;
using UnityEngine;

//护甲（路障、铁桶、报纸……）：挂在肢体上，先于身体挨打，按剩余血量换成破损的样子
public class Tools : MonoBehaviour
{
    public SpriteRenderer MySprite;
    //从完好到破损
    public List<Sprite> DamageStates = new List<Sprite>();
    private Health Myhealth;

    //重新穿上完好的护甲
    public void Init()
    {
        if (Myhealth == null)
        {
            Myhealth = GetComponent<Health>();
            Myhealth.OnGetAttack.AddListener(ShowDamage);
        }
        ShowDamage();
    }

    private void ShowDamage()
    {
        if (MySprite != null && DamageStates.Count > 0)
        {
            float lost = 1 - Mathf.Clamp01(Myhealth.CurrentHealth / Myhealth.GetMaxHealth);
            MySprite.sprite = DamageStates[Mathf.Clamp((int)(lost * DamageStates.Count), 0, DamageStates.Count - 1)];
        }
    }
}
