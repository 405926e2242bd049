using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Loads the game's effect prefabs by name and places them.
/// An effect named N is the prefab Resources/Effect/N (a name with a folder in it, such as
/// "UIEffect/Particle_RayR", is a path under Resources as it is). Each prefab is loaded once and
/// kept until Clear (scene change).
/// GetEffect(name) and GetEffect(name, pos, rot) give a new copy of the effect in the scene;
/// GetEffect(name, true) and GetEffect(name, pos, rot, true) a copy that removes itself once it has
/// played (AUTO_DESTROY_TIME, unless the prefab times itself); GetEffect(name, false) the loaded
/// prefab itself, for callers that copy it (Instantiate) or read its settings.
/// LoadCommonEffect and LoadUIEffect fill the effect prefabs that gamemanager keeps for the fight
/// (hit effects, damage numbers, drops, stun and freeze marks, team circles, level up), which
/// loadingscene empties before each scene.
/// </summary>
public class EffectMgr : BiSingleton<EffectMgr>
{
	public const string EFFECT_PATH = "Effect/";

	/// <summary>
	/// Seconds an auto-destroyed effect lives when its prefab has no timer of its own.
	/// </summary>
	public const float AUTO_DESTROY_TIME = 3.0f;

	// The common effects of a fight, by the gamemanager field they fill.
	public const string PUTNUM = "putnum";						// gamemanager.putnumobj (damage numbers)
	public const string ITEM_GOLD = "Item_Gold";				// gamemanager.itemRes[0]
	public const string ITEM_BOX = "Item_Box";					// gamemanager.itemRes[1]
	public const string SUMMON = "Summon";						// gamemanager.sumonEffect
	public const string STUN = "Stun";							// gamemanager.EffStunRes
	public const string FREEZING = "Freezing";					// gamemanager.EffFreezingRes
	public const string MOB_COMING = "MobComing";				// gamemanager.EffMobComing
	public const string LEVEL_UP = "LevelUp";					// gamemanager.m_ResLevelUp
	public const string TEAM_CIRCLE_BLUE = "Circle_Blue";		// gamemanager.m_TeamCircle[0]
	public const string TEAM_CIRCLE_RED = "Circle_Red";			// gamemanager.m_TeamCircle[1]
	/// <summary>
	/// gamemanager.SkillTypeHitEffects[(int)E_DAMAGE_TYPE] is "Hit_" + the damage type's name;
	/// gamemanager.HitEffects[(int)Actor.DameageEffectType] is the type's name.
	/// </summary>
	public const string SKILL_TYPE_HIT = "Hit_";

	Dictionary<string, GameObject> m_DicEffect = new Dictionary<string, GameObject>();
	HashSet<string> m_MissingEffect = new HashSet<string>();
	bool m_IsLoaded = false;

	public bool isLoaded
	{
		get { return m_IsLoaded; }
	}

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	// -----------------------------------------------------------------------
	// 로딩

	/// <summary>
	/// Starts a scene's effect loading (loadingscene yields on it): the effects of the last scene
	/// are dropped when bKeep is false.
	/// </summary>
	public IEnumerator Load(bool bKeep)
	{
		m_IsLoaded = false;
		if (!bKeep)
			Clear();
		yield return null;
	}

	/// <summary>
	/// Loads one effect ahead of its first use.
	/// </summary>
	public void Load(string name)
	{
		GetPrefab(name);
	}

	/// <summary>
	/// Loads the effects an actor names in its EffectChild.
	/// </summary>
	public void LoadByActorData(Actor actor)
	{
		if (actor == null)
			return;

		EffectChild child = actor.GetComponent<EffectChild>();
		if (child == null || child.effects == null)
			return;

		for (int i = 0; i < child.effects.Length; i++)
		{
			if (!string.IsNullOrEmpty(child.effects[i]))
				GetPrefab(child.effects[i]);
		}
	}

	/// <summary>
	/// The effects of the town: damage numbers and the level-up effect.
	/// </summary>
	public void LoadUIEffect()
	{
		gamemanager gm = gamemanager.Instance;
		if (gm == null)
			return;

		gm.putnumobj = GetPrefab(PUTNUM);
		gm.m_ResLevelUp = GetPrefab(LEVEL_UP);
	}

	/// <summary>
	/// The effects every fight uses, into the fields of gamemanager that the fight code reads.
	/// </summary>
	public void LoadCommonEffect()
	{
		gamemanager gm = gamemanager.Instance;
		if (gm == null)
			return;

		gm.putnumobj = GetPrefab(PUTNUM);
		gm.m_ResLevelUp = GetPrefab(LEVEL_UP);

		if (gm.itemRes == null || gm.itemRes.Length < 2)
			gm.itemRes = new GameObject[2];
		gm.itemRes[0] = GetPrefab(ITEM_GOLD);
		gm.itemRes[1] = GetPrefab(ITEM_BOX);

		gm.sumonEffect = GetPrefab(SUMMON);
		gm.EffStunRes = GetPrefab(STUN);
		gm.EffFreezingRes = GetPrefab(FREEZING);
		gm.EffMobComing = GetPrefab(MOB_COMING);

		if (gm.m_TeamCircle == null || gm.m_TeamCircle.Length < 2)
			gm.m_TeamCircle = new GameObject[2];
		gm.m_TeamCircle[0] = GetPrefab(TEAM_CIRCLE_BLUE);
		gm.m_TeamCircle[1] = GetPrefab(TEAM_CIRCLE_RED);

		string[] hitNames = { "Circle", "Brood", "Critical", "Baku_Cleaver01_Hit", "Hawkeye_Eagle_Hit01" };
		gm.HitEffects = new GameObject[hitNames.Length];
		for (int i = 0; i < hitNames.Length; i++)
			gm.HitEffects[i] = GetPrefab(hitNames[i]);

		int typeCount = System.Enum.GetValues(typeof(E_DAMAGE_TYPE)).Length;
		gm.SkillTypeHitEffects = new GameObject[typeCount];
		for (int i = 0; i < typeCount; i++)
			gm.SkillTypeHitEffects[i] = GetPrefab(SKILL_TYPE_HIT + ((E_DAMAGE_TYPE)i).ToString());
	}

	public void LoadingComplete()
	{
		m_IsLoaded = true;
	}

	/// <summary>
	/// Forgets every loaded effect (the placed copies stay where they are).
	/// </summary>
	public void Clear()
	{
		m_DicEffect.Clear();
		m_MissingEffect.Clear();
	}

	// -----------------------------------------------------------------------
	// 생성

	/// <summary>
	/// A new copy of the effect, where its prefab puts it.
	/// </summary>
	public GameObject GetEffect(string name)
	{
		return Spawn(name, false, Vector3.zero, Quaternion.identity, false);
	}

	/// <summary>
	/// true: a new copy that removes itself once played; false: the loaded prefab itself.
	/// </summary>
	public GameObject GetEffect(string name, bool autoDestroy)
	{
		if (!autoDestroy)
			return GetPrefab(name);

		return Spawn(name, false, Vector3.zero, Quaternion.identity, true);
	}

	public GameObject GetEffect(string name, Vector3 position, Quaternion rotation)
	{
		return Spawn(name, true, position, rotation, false);
	}

	public GameObject GetEffect(string name, Vector3 position, Quaternion rotation, bool autoDestroy)
	{
		return Spawn(name, true, position, rotation, autoDestroy);
	}

	GameObject Spawn(string name, bool bPlace, Vector3 position, Quaternion rotation, bool autoDestroy)
	{
		GameObject prefab = GetPrefab(name);
		if (prefab == null)
			return null;

		GameObject obj;
		if (bPlace)
			obj = (GameObject)Instantiate(prefab, position, rotation);
		else
			obj = (GameObject)Instantiate(prefab);

		obj.name = prefab.name;

		if (autoDestroy && !HasOwnTimer(obj))
			obj.AddComponent<RemoveEffect>().removetime = AUTO_DESTROY_TIME;

		return obj;
	}

	static bool HasOwnTimer(GameObject obj)
	{
		return obj.GetComponent<RemoveEffect>() != null
			|| obj.GetComponent<RemoveEffectNew>() != null
			|| obj.GetComponent<DestroyDelay>() != null
			|| obj.GetComponent<HitEffect>() != null;
	}

	/// <summary>
	/// The loaded prefab of an effect. With no prefab under its name the effect is a blank object of
	/// that name (the effect art is not part of the game's code), and the log says so once.
	/// </summary>
	public GameObject GetPrefab(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;

		GameObject prefab;
		if (m_DicEffect.TryGetValue(name, out prefab) && prefab != null)
			return prefab;

		prefab = Resources.Load(GetPath(name), typeof(GameObject)) as GameObject;
		if (prefab == null && name.IndexOf('/') < 0)
			prefab = Resources.Load("UIEffect/" + name, typeof(GameObject)) as GameObject;

		if (prefab == null)
		{
			if (m_MissingEffect.Add(name))
				Debug.Log("EffectMgr: no effect prefab " + GetPath(name) + ", using a blank one");

			prefab = new GameObject(EffectName(name));
			prefab.transform.parent = transform;
		}

		m_DicEffect[name] = prefab;
		return prefab;
	}

	static string GetPath(string name)
	{
		if (name.IndexOf('/') >= 0)
			return name;
		return EFFECT_PATH + name;
	}

	static string EffectName(string name)
	{
		int slash = name.LastIndexOf('/');
		return slash >= 0 ? name.Substring(slash + 1) : name;
	}
}
