using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One bullet row. The comments on the fields describe the distance and timing rules.
/// </summary>
public class BulletData
{
    public int id;
    public string name;
    public int attcktype;
    public float lifetime;
    public float startdelay;
    public float attacktick;
    public float attackrange;
    public float speed;
    public int movetype;

    public float fowardDistance;        // 날라가는 총알이 목표까지의 거리기준 앞에서 터지도록.
    public float fowardAfterDamage;     // 날라가는 총알이 목표까지의 거리 이후 명치만큼 날라간다음 사라지게함. (사라진다는 의미는 이펙트가 없고 판정이 나지않음.)
    public float DelayTimeAfterfowardarrival;
    public bool bChildCreate;           // 다음 스킬을 발동시킬지.
    public int bulletCnt;
    public string effectpath;           // 스킬의 이펙트 경로. StartBullet을 쓸수있도록 확장가능성 있음.
    public Vector3 createpos;           // Caster의 중앙을 생성.
    public int Random;
    public int NextBullet;
}

public class BulletDataList : TableData
{
    /// <summary>
    /// Keyed by bullet id. The table bytes passed to Load are not read into it.
    /// </summary>
    Dictionary<int, BulletData> _BulletDataMap = new Dictionary<int, BulletData>(); // 스킬 관리 목록

    public BulletDataList(string fileName) : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
    }

    public BulletData GetData(int SkillUID)
    {
        // Returns null for an absent id instead of throwing.
        if (_BulletDataMap.ContainsKey(SkillUID) == true)
        {
            return _BulletDataMap[SkillUID];
        }
        return null;
    }

    public int GetCount()
    {
        return _BulletDataMap.Count;
    }
}
