/*
 * Holds one partner active skill's settings: names and icon, targeting, run conditions, damage and
 * knockback, a sub-buff, attack area and projectile values, three buff slots with their upgrade
 * rates, and prices. Clone builds a copy whose arrays are separate from the source's, and that
 * copy serves as the summon skill.
 */
using UnityEngine;

public class PatnerActiveSkillData
{
    public int ID;
    public string SkillName;
    public string PatnerName;
    public string EngName;
    public string IconName;
    public string Txt;
    public int PatnerType;
    public int SkillType;
    public E_PET_SKILL_TARGET eTargetType;
    public float AtkAngle;
    public int Runtype;
    public int RunCount;
    public float RunCondition;
    public float Damage;
    public int DamageType;
    public float KnockDist;
    public float DownPw;
    public int SubBuff;
    public float SubBuffValue;
    public float SubBuffPw;
    public int AtkAreaOffset;
    public float AtkArea;
    public float ObSpeed;
    public float ObTime;
    public float AtkTic;
    /// <summary>
    /// These five arrays and BuffUP each hold three slots, and Clone copies indices 0–2 of every
    /// one, so their length must stay in step with the loop bound there.
    /// </summary>
    public int[] Buff = new int[3];
    public float[] BuffValue = new float[3];
    public float[] BuffTime = new float[3];
    public float[] BuffTic = new float[3];
    public int[] BuffTarget = new int[3];
    public float DamageUP;
    public float[] BuffUP = new float[3];                   // 강화 배율
    public float skillrange;
    public string SkillRunText;
    public int bDamageMotion;                               // 공격 이팩트

    public int price;                                       // 펫스킬 오픈(구매가격)
    public int UpPrice;                                     // 펫스킬 업그레이드 가격

    // ----------------------------------------------------------------

    // 소환 스킬(기본 스킬 복제해서 사용)
    public PatnerActiveSkillData Clone()
    {
        // The new instance's field initializers allocate fresh arrays, so the loop below copies
        // elements into them instead of sharing the source's arrays.
        PatnerActiveSkillData newSkillData = new PatnerActiveSkillData();

        newSkillData.ID = ID;
        newSkillData.SkillName = SkillName;
        newSkillData.PatnerName = PatnerName;
        newSkillData.EngName = EngName;
        newSkillData.IconName = IconName;
        newSkillData.Txt = Txt;
        newSkillData.PatnerType = PatnerType;
        newSkillData.SkillType = SkillType;
        newSkillData.eTargetType = eTargetType;
        newSkillData.AtkAngle = AtkAngle;
        newSkillData.Runtype = Runtype;
        newSkillData.RunCount = RunCount;
        newSkillData.RunCondition = RunCondition;
        newSkillData.Damage = Damage;
        newSkillData.DamageType = DamageType;
        newSkillData.KnockDist = KnockDist;
        newSkillData.DownPw = DownPw;
        newSkillData.SubBuff = SubBuff;
        newSkillData.SubBuffValue = SubBuffValue;
        newSkillData.SubBuffPw = SubBuffPw;
        newSkillData.AtkAreaOffset = AtkAreaOffset;
        newSkillData.AtkArea = AtkArea;
        newSkillData.ObSpeed = ObSpeed;
        newSkillData.ObTime = ObTime;
        newSkillData.AtkTic = AtkTic;
        newSkillData.DamageUP = DamageUP;
        // After the copy, setting clone.BuffValue[0] = 2 leaves the source's BuffValue[0]
        // unchanged. Strings are shared references, and C# strings are immutable.
        for (int i = 0; i < 3; ++i)
        {
            newSkillData.Buff[i] = Buff[i];
            newSkillData.BuffValue[i] = BuffValue[i];
            newSkillData.BuffTime[i] = BuffTime[i];
            newSkillData.BuffTic[i] = BuffTic[i];
            newSkillData.BuffTarget[i] = BuffTarget[i];
            newSkillData.BuffUP[i] = BuffUP[i];
        }
        // Every field declared in the class is copied here, so any new field needs its own line in
        // Clone; otherwise clones get that field's default value.
        newSkillData.skillrange = skillrange;
        newSkillData.SkillRunText = SkillRunText;
        newSkillData.bDamageMotion = bDamageMotion;
        newSkillData.price = price;
        newSkillData.UpPrice = UpPrice;

        return newSkillData;
    }
}
