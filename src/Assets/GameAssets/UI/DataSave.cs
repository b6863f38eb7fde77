/*
 * Stores the player's upgrades, sun total, current rush and weapon choices, and best records in
 * PlayerPrefs under fixed key names. Each property reads from or writes to PlayerPrefs directly,
 * with a default returned when the key is missing. Awake puts the latest instance in the static
 * DataSaveCenter, which other scripts such as LevelSelect use to reach it. MaxLevel, MaxMiles and
 * Infinit_Mode_MaxDistance only ever grow. Per-level combo and time records use keys built from
 * the level number.
 */
using UnityEngine;

public class DataSave : MonoBehaviour
{
    public static DataSave DataSaveCenter;
    public int BulletCount
    {
        get => PlayerPrefs.GetInt("BulletCount", 2);
        set => PlayerPrefs.SetInt("BulletCount",value);
    }
    public float ShootCD
    {
        get => PlayerPrefs.GetFloat("ShootCD",0.8f);
        set => PlayerPrefs.SetFloat("ShootCD", value);
    }

    private float BaseDamage = 1;
    public float GunDamage
    {
        // An unset key returns BaseDamage × -20 = -20. The setter stores the value as given,
        // without dividing by BaseDamage.
        get => BaseDamage* PlayerPrefs.GetFloat("GunDamage", - 20);
         set => PlayerPrefs.SetFloat("GunDamage", value);
    }
    public float BulletThrough
    {
        get => PlayerPrefs.GetFloat("BulletThrough", 0);
        set => PlayerPrefs.SetFloat("BulletThrough", value);
    }
    public float MeleeDamage
    {
        get => BaseDamage* PlayerPrefs.GetFloat("MeleeDamage", - 30);
        set => PlayerPrefs.SetFloat("MeleeDamage", value);
    }

    public int AllSun
    {
        get => PlayerPrefs.GetInt("AllSun", 0);
        set => PlayerPrefs.SetInt("AllSun", value);
    }
    public int Rush_Id
    {
        get => PlayerPrefs.GetInt("Rush_Id", 1);
        set => PlayerPrefs.SetInt("Rush_Id", value);
    }

    public int WeaponID
    {
        get => PlayerPrefs.GetInt("WeaponID", 1);
        set => PlayerPrefs.SetInt("WeaponID", value);
    }
    
    public int MaxLevel_Limit=12;
    public int MaxLevel
    {
        get => PlayerPrefs.GetInt("MaxLevel", 1);
        set
        {
            // Keeps a high-water mark. With 5 stored, setting 3 is ignored and setting 7 stores 7.
            if (value>PlayerPrefs.GetInt("MaxLevel", 1))
            {
                PlayerPrefs.SetInt("MaxLevel", value);
            }
            
        }
    }

    public int MaxMiles
    {
        get => PlayerPrefs.GetInt("MaxMiles", 1);
        set
        {
            if (value>PlayerPrefs.GetInt("MaxMiles", 1))
            {
                PlayerPrefs.SetInt("MaxMiles", value);
            }
            
        }
    }

    public int Infinit_Mode_MaxDistance
    {
        get => PlayerPrefs.GetInt("Infinit_Mode_MaxDistance", 0);
        set
        {
            if (value>PlayerPrefs.GetInt("Infinit_Mode_MaxDistance", 0))
            {
                PlayerPrefs.SetInt("Infinit_Mode_MaxDistance", value);
            }
            
        }
    }

    public void SetLevelMaxCombo(int level,int maxcombo)
    {
        PlayerPrefs.SetInt($"Leve{level}_MaxCombo",maxcombo);
    }  
    public int GetLevelMaxCombo(int level)
    {
        return PlayerPrefs.GetInt($"Leve{level}_MaxCombo",0);
    }

    public void SetLevelMinTime(int level, float mintime)
    {
        PlayerPrefs.SetFloat($"Leve{level}_MinTime",mintime);
    }
    public float GetLevelMinTime(int level)
    {
        // Defaults to 10000, so any real completion time recorded later will be lower.
        return PlayerPrefs.GetFloat($"Leve{level}_MinTime", 10000);
    }

    private void Awake()
    {
        DataSaveCenter = this;
    }

    public static void ClearAllData()
    {
        // DeleteAll erases every PlayerPrefs key in the game, not only the keys this class uses.
        PlayerPrefs.DeleteAll();
    }


}
