namespace Net
{
	/// <summary>
	/// PacketInventoryItemListReq.type as GachaUI spells it. The inventory kind is defined once,
	/// as E_INVEN_REG_TYPE (1 equipment, 2 hero, 3 general).
	/// </summary>
	public static class ITEMLIST_MODE
	{
		public const E_INVEN_REG_TYPE EQUIP = E_INVEN_REG_TYPE.Inven;
	}

	/// <summary>
	/// PacketInventoryItemRemoveReq.ItemPos as ShopSalePopup spells it: EquipUI sends 1 for item
	/// codes 1xxxxx and 3 for the rest, so the names are inventory kinds (E_INVEN_REG_TYPE).
	/// </summary>
	public static class InventoryItemType
	{
		public const E_INVEN_REG_TYPE Consumables = E_INVEN_REG_TYPE.Inven;
		public const E_INVEN_REG_TYPE Etc = E_INVEN_REG_TYPE.General;
	}

	/// <summary>PacketInventoryItemRemoveReq.DeleteType: every other sender writes 1 for a sale.</summary>
	public enum ItemDelType : byte
	{
		seal = 1,
	}

	/// <summary>
	/// PacketMarketListReq.Type, the NetDataManager.saleList key (EItemSaleType): UserSelectPopupUI
	/// asks for ShopEtc where QuestDetailUI, in the same step, asks for 3.
	/// </summary>
	public static class MarketListCategory
	{
		public const EItemSaleType ShopEtc = (EItemSaleType)3;
	}

	/// <summary>
	/// The server's class numbers under the names UserSelectPopupUI's weapon check uses (job byte of PlayerBinaryData).
	/// 3 and 4 are numbered so that the check asks for the slots the other check (QuestSuccessPopupUI), the start
	/// sets and the models use: job 3 (Berserker) slot 7, job 4 (Hunter) slot 6.
	/// </summary>
	public static class ClassType
	{
		public const int Guardian = 1;
		public const int Mage = 2;
		public const int Hunter = 3;
		public const int Berserker = 4;
	}

	/// <summary>
	/// The option byte of the raid party messages RaidBossMatch sends over chat; the values are the
	/// cases NetWorkChat's receiver handles: 1 invite (to the invitee only), 5 matching starts
	/// (sent once the server set the party), 6 the leader closed the recruiting, 9 the party list
	/// changed, 10 as named.
	/// </summary>
	public enum SendType : byte
	{
		INVITE = 1,
		PARTYSET = 5,
		ACCEPT = 6,
		PARTYSETCHECK = 9,
		LEAVE10 = 10,
	}
}
