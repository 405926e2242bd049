/*
 * Builds a status answer packet for the local player from equipped items' socket gems and base atk
 * and def, from the class table's base abilities plus per-level growth, and from fixed class
 * values such as resistances and status chances. Stats are stored multiplied by 100, so fractions
 * survive as integers.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerStatInfo
{
	public PlayerStatInfo()
	{
	}

	public static Net.PacketCharacterStatusAns GetCharacterStatus()
	{
		Net.PacketCharacterStatusAns result = new Net.PacketCharacterStatusAns();
		
		gamemanager.Job_Type type = gamemanager.Instance.localplayer.player;
		
		int level = gamemanager.Instance.localplayer.m_Level;
		
		CharStatusData cdata = DataLoader.m_CharStatusDataList.GetData((int)type);
		
		// Without inventory bag 2 only class and level stats are filled.
		InventoryItemList ininventory = null;
		if ( NetDataManager.Instance.item.ContainsKey((int)E_INVEN_REG_TYPE.Equip) == true )
		{
			ininventory = NetDataManager.Instance.item[(int)E_INVEN_REG_TYPE.Equip];
		}
		
		// Each non-null equipped entry adds its gems' bonuses and the item's own atk and def.
		for ( int j = 0; ininventory != null && j < ininventory.items.Count; ++j )
		{	
            Net.InventoryItem inventory = ininventory.items[j];

            if (inventory != null)
            {
                // itemlist is indexed directly, so an equipped code missing from it throws
                // KeyNotFoundException. Gem codes below use TryGetValue instead.
                Item item = gamemanager.Instance.itemlist[inventory.code];

                List<int> optionitems = new List<int>();

                optionitems.Add(inventory.Option1);
                optionitems.Add(inventory.Option2);
                optionitems.Add(inventory.Option3);
                optionitems.Add(inventory.Option4);

                for (int q = 0; q < optionitems.Count; ++q)
                {
                    ItemOption optitem = DataLoader.m_ItemOptionList.GetData(optionitems[q]);
                }


                List<int> jemlist = new List<int>();

                jemlist.Add(inventory.Socket1);
                jemlist.Add(inventory.Socket2);
                jemlist.Add(inventory.Socket3);

                for (int k = 0; k < jemlist.Count; ++k)
                {
                    Item jem;

                    // Socket codes with no itemlist entry are skipped and add nothing.
                    if (gamemanager.Instance.itemlist.TryGetValue(jemlist[k], out jem) == false)
                    {
                        continue;
                    }

                    // Each gem stat is scaled before truncation, so a Str of 1.25 adds 125.
                    result.Str += (int)(jem.Str * 100);
                    result.Dex += (int)(jem.Dex * 100);
                    result.Cri += (int)(jem.Cri * 100);
                    result.Vit += (int)(jem.Vit * 100);
                    result.MoveSpeed += (int)(jem.MoveSpeed * 100);
                    result.Int += (int)(jem.Int * 100);
                    result.Dodge += (int)(jem.Dod * 100);
                    result.Def += (int)(jem.defence * 100);
                    result.CriAtk += (int)(jem.CriAtk * 100);
                    result.BossAtk += (int)(jem.BossAtk * 100);
                    result.Atk += (int)(jem.attak * 100);
                    result.AtkSpeed += (int)(jem.AttackSpeed * 100);
                }

                result.Atk += (int)item.attak * 100;
                result.Def += (int)item.defence * 100;
            }
		}

		

		// Str, Dex, Vit and Int are added to the gem amounts above; level 1 adds the base Ability
		// value alone.
		result.Str += cdata.Ability[0] * 100 + cdata.StrengthIncPerLevel * (level-1) * 100;
		// With Ability[1] = 10, AgilityIncPerLevel = 2 and level 5, Dex gains 10*100 + 2*4*100 =
		// 1800.
		result.Dex += cdata.Ability[1] * 100 + cdata.AgilityIncPerLevel * (level-1) * 100;
		result.Vit += cdata.Ability[2] * 100 + cdata.VitalityIncPerLevel * (level-1) * 100;
		result.Int += cdata.Ability[3] * 100 + cdata.IntelligencIncPerLevel * (level-1) * 100;
		
		
		
		// Ability indices 4 to 15 give values that do not grow with level or equipment; they are
		// assigned here, not added.
		result.Fre = cdata.Ability[10] * 100;
		result.Ire = cdata.Ability[11] * 100;
		result.Tre = cdata.Ability[12] * 100;
		result.Pre = cdata.Ability[13] * 100;
		result.Hre = cdata.Ability[14] * 100;
		result.Dre = cdata.Ability[15] * 100;
		result.KnockDist = cdata.Ability[4]*100;
		result.DownPW = cdata.Ability[5]*100;
		result.Wgt = cdata.Weight * 100;
		result.BlowChance = cdata.BlowChance*100;
		result.StunP = cdata.Ability[6]*100;
		result.KnocP = cdata.Ability[7]*100;
		result.PoisP = cdata.Ability[8]*100;
		result.PearP = cdata.Ability[9]*100;
		
		// Atk and Def already hold item and gem amounts ×100.
		result.HP *=100;
		
		return result;
	}

};
