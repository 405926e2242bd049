// The small enums of the menus and inventories (written for the .NET build: no file of the game
// defined them). Values that the code or the server fix are noted; the rest keep declaration order.

/// <summary>
/// A partner stat shown by UIBehaviour.PartnerStatus (PartnerDetailUI, Partner_Popup, EnchentPartnerUI).
/// </summary>
public enum E_PARTNERINFO
{
	Atk,
	Def,
	Life,
	Str,
	Dex,
	Int,
	Vit,
	Cri,
	Dod,
	Fire,
	Ice,
	Thunder,
	Nature,
	Holy,
	Dark,
}

/// <summary>
/// Which button row Partner_Popup shows.
/// </summary>
public enum E_PETPOPUP
{
	None,
	Trade,
	EQ,
	UnEQ,
	Target,
	Enchent,
	Socket,
}

/// <summary>
/// A shop row's event mark (TempCahsTabe.eEvent; CubicShopUI sets DOUBLE when bDoubleCubic is 1).
/// </summary>
public enum EVENT
{
	DONTEVENT,
	DOUBLE,
	FIRSTBUY,
	BONUS,
}

/// <summary>
/// The sale-list kind, the key of NetDataManager.saleList: Shop_Trade asks PacketMarketListReq.Type 1
/// when EST_CHARACTER is missing, so EST_CHARACTER is 1.
/// </summary>
public enum EItemSaleType
{
	EST_CHARACTER = 1,
}

/// <summary>
/// An achievement's RewardType. AchivementManager names 2 gold (text 100191, "골드"), 3 cubic
/// (100192) and 6 points (100194); any other value is an item code (AchieveUI's default branch).
/// </summary>
public enum ITEM_TYPE
{
	ITEM = 1,
	GOLD = 2,
	GEM = 3,
	SPICA = 4,
	HEART = 5,
	BP = 6,
	TICKET_UNIVERSAL = 7,
}

/// <summary>
/// A partner's equipment slot by the item's part (Partner_Popup compares it with (int)item.partstype):
/// the weapon slot takes either hand weapon, then the neck and ring parts.
/// </summary>
public enum EQUIPID
{
	CHASUMACHINE = (int)Item.Parts.LEFTHANDWEAPON,
	SCOPE = (int)Item.Parts.RIGHTHANDWEAPON,
	MEDAL = (int)Item.Parts.NECK,
	LING = (int)Item.Parts.RING,
}

/// <summary>
/// SoundManager's volume fade direction.
/// </summary>
public enum E_SOUNDVOLUME_DELAY_TYPE
{
	None,
	Down,
	Up,
}

/// <summary>
/// The inventory kind: the type byte of PacketInventoryItemListReq/Ans and the key of
/// NetDataManager.item. OnProtocol.ResponseInventoryItemList reads 1 Equipment (unworn pieces),
/// 2 Hero (worn, with EqPos) and 3 General (stackable, with Count). The other spellings of this
/// idea (ItemType, EInventoryItemType, Item.ItemTab, gamemanager.E_INVENTORY_TYPE) point here.
/// </summary>
public enum E_INVEN_REG_TYPE
{
	None = 0,
	Inven = 1,
	Equip = 2,
	General = 3,
	/// <summary>In use: the worn list (ItemInventory marks these items "사용중").</summary>
	WORK = Equip,
}

/// <summary>
/// EquipUI's spelling of the inventory kind: EQUIP is the worn list it searches by slot, HOUSE the
/// unworn pieces, DORMAN the stackable items it sells by count.
/// </summary>
public enum ItemType
{
	HOUSE = (int)E_INVEN_REG_TYPE.Inven,
	EQUIP = (int)E_INVEN_REG_TYPE.Equip,
	DORMAN = (int)E_INVEN_REG_TYPE.General,
}

/// <summary>
/// Shop_Trade's spelling of the inventory kind: the warehouse of unworn pieces (re-read after a
/// market purchase) and the stackable items it sells.
/// </summary>
public enum EInventoryItemType
{
	EIIT_WAREHOUSE = (int)E_INVEN_REG_TYPE.Inven,
	EIIT_INVEN = (int)E_INVEN_REG_TYPE.General,
}

/// <summary>
/// The keys of UIMgr's warning texts (UIMgr.OpenWarningPopup). The server's answers keep the
/// server's error code (Networker.ErrorType); the client's own warnings count up from 1.
/// </summary>
public enum warningText
{
	NotReady = 1,
	NullID,
	NullPass,
	LoginFail,
	FindPassClear,
	SignClear,
	ExpItemNotSelect,
	EnchantMeterialOver,
	BaseItemNotSelect,
	FirstSelectMainCharacter,
	/// <summary>No room for a run's rewards (the server's IS_CE_INVEN_FULL after a result).</summary>
	IS_CE_INVEN_FULL_Reselt = (int)Networker.ErrorType.IS_CE_INVEN_FULL,
	/// <summary>No room for a draw's items; a client check before the draw, so its own key.</summary>
	IS_CE_INVEN_FULL_Gacha = 11,
	IS_GE_REGID_OVERLAP = (int)Networker.ErrorType.IS_GE_REGID_OVERLAP,
	IS_GE_LOGIN_UNREG = (int)Networker.ErrorType.IS_GE_LOGIN_UNREG,
	IS_GE_LOGIN_PASSERROR = (int)Networker.ErrorType.IS_GE_LOGIN_PASSERROR,
	IS_CE_GOLD_LACK = (int)Networker.ErrorType.IS_CE_GOLD_LACK,
	IS_CE_CASH_LACK = (int)Networker.ErrorType.IS_CE_CASH_LACK,
	IS_CE_STORAGE_FULL = (int)Networker.ErrorType.IS_CE_STORAGE_FULL,
}

/// <summary>
/// EquipUI's spelling of a costume slot (the index of gamemanager.localplayerparts): Item.Parts.
/// </summary>
public enum PartsType
{
	EQUIP_GLOVE = (int)Item.Parts.ARM,
	EQUIP_HEAD = (int)Item.Parts.HEAD,
	EQUIP_SHOES = (int)Item.Parts.LEG,
	EQUIP_SHOULDER = (int)Item.Parts.SHOULDER,
	EQUIP_LOWER = (int)Item.Parts.LOWER,
	EQUIP_UPPER = (int)Item.Parts.UPPER,
	EQUIP_LEFTWEAPON = (int)Item.Parts.LEFTHANDWEAPON,
	EQUIP_RIGHTWEAPON = (int)Item.Parts.RIGHTHANDWEAPON,
}

/// <summary>
/// WorldBossUI's spelling of a costume slot, used uncast as an array index: Item.Parts.
/// </summary>
public static class PLAYERBODYPARTS
{
	public const int GLOVE = (int)Item.Parts.ARM;
	public const int HEADGEAR = (int)Item.Parts.HEAD;
	public const int SHOES = (int)Item.Parts.LEG;
	public const int SHOULDER = (int)Item.Parts.SHOULDER;
	public const int LOWER = (int)Item.Parts.LOWER;
	public const int UPPER = (int)Item.Parts.UPPER;
	public const int LEFTWEAPON = (int)Item.Parts.LEFTHANDWEAPON;
	public const int RIGHTWEAPON = (int)Item.Parts.RIGHTHANDWEAPON;
}
