/*
 * Turns the serialized state list into a name lookup on Awake, then applies the first enabled
 * state it finds: its disabled limbs are hidden when they start, and its other limbs are activated
 * right away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EquipMent : MonoBehaviour
{
    public Zombie Myself;
    public List<EquipStateList> states=new List<EquipStateList>();
    public Dictionary<string,EquipStateList> AllSate=new Dictionary<string,EquipStateList>();
    public bool Enable = true;

    private void Awake()
    {
        if (Enable)
        {
            foreach (var item in states)
            {
                // Dictionary.Add throws on a duplicate Name, which stops the rest of Awake.
                AllSate.Add(item.Name,item);
            }

            foreach (var item in AllSate)
            {
                if (item.Value.Enable)
                {
                    foreach (var limb in item.Value.AllrelevantLimbs)
                    {
                        if (limb.enabled == false)
                        {
                            // Runs later, when ExtraStart fires, not during Awake.
                            limb.SoloLimb.ExtraStart += () => { GameCenter.instance.RemoveActiveObj(limb.SoloLimb.GetFather()); limb.SoloLimb.NoActive = true; limb.SoloLimb.gameObject.SetActive(false); };
                        }
                        else
                        {
                            limb.SoloLimb.gameObject.SetActive(true);
                        }
                    }
                    // Only the first enabled state is applied.
                    break;
                }
            }
        }
    }
}
