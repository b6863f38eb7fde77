/*
 * Serializable data that pairs a named state and its Enable flag with limbs, each carrying its own
 * enabled flag.
 */
using System;
using System.Collections.Generic;

//一种装备状态：哪些肢体（装备）显示
[Serializable]
public class EquipStateList
{
    public string Name;
    public bool Enable;
    public List<EquipLimb> AllrelevantLimbs = new List<EquipLimb>();
}

[Serializable]
public class EquipLimb
{
    public bool enabled;
    public limbs SoloLimb;
}
