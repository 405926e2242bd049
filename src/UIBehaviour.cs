using System;
using UnityEngine;

/// <summary>
/// The menus' shared helpers: an item's or partner's stat by level, the level-digit sprites and the
/// job names and icons. TextureLoader derives from it, so the screens built on TextureLoader call
/// the helpers unqualified; everything else calls UIBehaviour.X.
/// </summary>
public class UIBehaviour : MonoBehaviour
{
	/// <summary>
	/// Items per inventory page: Shop_Trade pages its grids by 12 (itemNowPage - 1) * 12.
	/// </summary>
	public const int maxInvenCount = 12;

	/// <summary>
	/// An equipment stat grows by a tenth of its base value per enchant level; level 0 (a new item,
	/// as ItemMixUI shows its result) is the table value.
	/// </summary>
	public const float ENCHANT_RATE_PER_LEVEL = 0.1f;

	/// <summary>
	/// HP a partner gains per level by its main stat (Pet.cs: Str 22, Dex 15, Int 12, Vit 24), plus
	/// 25 HP per Vit point.
	/// </summary>
	const float LIFE_PER_VIT = 25f;

	/// <summary>
	/// The job names by Job_Type (gamemanager.jobname), for the four playable jobs 1..4.
	/// </summary>
	static readonly string[] s_JobName = { string.Empty, "Guardian", "Mage", "Berserker", "Hunter" };

	/// <summary>
	/// An equipment stat at enchant level lv: base * (1 + 0.1 * lv), to two decimals. With
	/// bNext it is the gain of the next level instead (what EnchentEquipUI shows after a "+").
	/// Example: attack 20 at +3 is 26, and the next level adds 2.
	/// </summary>
	public static float SetStatus(double value, int lv, bool bNext = false)
	{
		if (bNext)
		{
			return (float)Math.Round(value * ENCHANT_RATE_PER_LEVEL, 2);
		}
		if (lv < 0)
			lv = 0;
		return (float)Math.Round(value * (1.0 + ENCHANT_RATE_PER_LEVEL * lv), 2);
	}

	/// <summary>
	/// Rounds value up to the given number of decimals: (0.123, 1) gives 0.2. Used for the
	/// accrued enchant rate (hundredths of a percent times 0.01).
	/// </summary>
	public static float Celling(double value, int digits)
	{
		if (digits < 0)
			digits = 0;
		double scale = Math.Pow(10, digits);
		// The small tolerance keeps values like 3.5 that double cannot hold exactly from rounding up.
		return (float)(Math.Ceiling(value * scale - 1e-9) / scale);
	}

	/// <summary>
	/// A partner's stat at its level, the way Pet.CalcStatus grows the pet table when the server sent
	/// no stats: Str/Dex/Vit/Atk/Def grow by the table's Up* per level past 1, HP is
	/// level * main-stat rate + 25 * Vit + Life, dodge adds one point per 22 Dex.
	/// </summary>
	public static int PartnerStatus(Net.PartnerInfo info, E_PARTNERINFO type)
	{
		if (info == null)
			return 0;
		PetData data = DataLoader.m_PetDataList.GetData(info.Code);
		return PartnerStatus(data, info.LV, type);
	}

	/// <summary>
	/// The table partner at level 1 (the collection and shop detail views).
	/// </summary>
	public static int PartnerStatus(PetData data, E_PARTNERINFO type)
	{
		return PartnerStatus(data, 1, type);
	}

	/// <summary>
	/// What one more level adds to the stat (EnchentPartnerUI's preview after a "+").
	/// </summary>
	public static int PlusPartnerStatus(Net.PartnerInfo info, E_PARTNERINFO type)
	{
		if (info == null)
			return 0;
		PetData data = DataLoader.m_PetDataList.GetData(info.Code);
		return PartnerStatus(data, info.LV + 1, type) - PartnerStatus(data, info.LV, type);
	}

	public static int PartnerStatus(PetData data, int lv, E_PARTNERINFO type)
	{
		if (data == null)
			return 0;
		float steps = Mathf.Max(lv - 1, 0);

		switch (type)
		{
			case E_PARTNERINFO.Str: return data.Str + (int)(data.UpStr * steps);
			case E_PARTNERINFO.Dex: return data.Dex + (int)(data.UpDex * steps);
			case E_PARTNERINFO.Vit: return data.Vit + (int)(data.UpVit * steps);
			case E_PARTNERINFO.Int: return data.Int;
			case E_PARTNERINFO.Atk: return (int)(data.Atk + data.UpAtk * steps);
			case E_PARTNERINFO.Def: return (int)(data.Def + data.UpDef * steps);
			case E_PARTNERINFO.Life:
				{
					int vit = PartnerStatus(data, lv, E_PARTNERINFO.Vit);
					return (int)(Mathf.Max(lv, 1) * MainStatLifeRate(data) + LIFE_PER_VIT * vit + data.Life);
				}
			case E_PARTNERINFO.Cri: return data.CriticalChance;
			case E_PARTNERINFO.Dod:
				return data.Dod + PartnerStatus(data, lv, E_PARTNERINFO.Dex) / 22;
			case E_PARTNERINFO.Fire: return data.Fre;
			case E_PARTNERINFO.Ice: return data.Ire;
			case E_PARTNERINFO.Thunder: return data.Tre;
			case E_PARTNERINFO.Nature: return data.Pre;
			case E_PARTNERINFO.Holy: return data.Hre;
			case E_PARTNERINFO.Dark: return data.Dre;
		}
		return 0;
	}

	static float MainStatLifeRate(PetData data)
	{
		if (data.eMainStats == PetData.E_MAIN_STAT.Strong) return 22f;
		if (data.eMainStats == PetData.E_MAIN_STAT.Dex) return 15f;
		if (data.eMainStats == PetData.E_MAIN_STAT.Int) return 12f;
		if (data.eMainStats == PetData.E_MAIN_STAT.Vit) return 24f;
		return 0f;
	}

	/// <summary>
	/// The sprite of one level digit (the screens split a level into tens and units first).
	/// </summary>
	public static string SetNumSpriteName(int num)
	{
		return "num" + num;
	}

	/// <summary>
	/// The job's name; an unknown job gives an empty string.
	/// </summary>
	public static string SetCharName(int job)
	{
		if (job < 0 || job >= s_JobName.Length)
			return string.Empty;
		return s_JobName[job];
	}

	/// <summary>
	/// The job's icon sprite, the same names gamemanager.GetCharIcon2ByJob and the battle stats use
	/// ("iconGuardian" ...).
	/// </summary>
	public static string SetCharSpriteIcon(int job)
	{
		string name = SetCharName(job);
		return name.Length == 0 ? string.Empty : "icon" + name;
	}

	/// <summary>
	/// The sprite of the job's name plate on the status panels.
	/// </summary>
	public static string SetCharSpriteName(int job)
	{
		string name = SetCharName(job);
		return name.Length == 0 ? string.Empty : "name" + name;
	}
}
