// The protocol enums the network and chat code names without importing Net (global namespace).

/// <summary>Which server IOCPClient is connected to.</summary>
public enum SERVER
{
	NotConnect,
	GateWay,
	Game,
}

/// <summary>
/// Packet ids IOCPClient.IsReconnectIgnorePacket lets through while disconnected. No packet of
/// this game has these names and no code fixes their numbers; they sit below the game's lowest
/// id (999), so they match none of its packets.
/// </summary>
public enum GLOBAL : short
{
	CHARACTERINFO_REQ = 1,
	CHARACTERINFO_ACK,
	CHARACTERCUSTOMINGINFO_REQ,
	CHARACTERCUSTOMINGINFO_ACK,
	PING,
	REQ_INVEN_DATA,
	CHARACTERINFO_SELECT_CS,
	AR_MINIMAP_SCOUT_CS,
	INPORT_DUNGEON_CS,
	OUTPORT_DUNGEON_CS,
	PCBANG_CONNECT_CS,
}

/// <summary>Ids raised locally through Networker.onResivePacket.</summary>
public static class MessageManager
{
	public enum PACKET_ID
	{
		/// <summary>Raid_GameStart starts the raid on this id.</summary>
		eNET_RESPONSE_PacketRaidBossStartAns = 6511027,
	}
}

/// <summary>How a line of the small chat window is shown (GameUI/DungeonUI.SetSmallChatting).</summary>
public enum NORMALCHAT_VALUE
{
	NORMAL,
	GETMESSAGE,
	NOTICE,
}

/// <summary>Chat kinds: the option of NetWorkChat.SendSetChat, and the legacy ChatClient's packet type.</summary>
public enum CHAT : byte
{
	NORMAL = 0,
	PLAYER_TO_PLAYER = 1,
}

/// <summary>The legacy ChatClient's receiver byte.</summary>
public enum FRIEND : byte
{
	PUBLIC = 0,
}

/// <summary>
/// Server event kinds (Net.EventList.EventType); the values are the numbers of the event icons
/// gamemanager.GetServerEventIcon gives them (Bg_Event0-6).
/// </summary>
public enum ServerEventType : byte
{
	EliteDropTwice = 0,
	NormalDropTwice = 1,
	UnderdungeonRewardTwice = 2,
	BattleRewardTwice = 3,
	EnchentDiscount = 4,
	EquipShopDiscount = 5,
	ClanExpADD = 6,
}

/// <summary>
/// Mail types (Net.MailList.Type, PacketReadMailAns.Type), numbered as MailUI labels them:
/// 1 item, 4 world token (Ppoint), 8 AP, 9 BP, 10 UP point, 13 message only (MailUI shows
/// nothing for it), 14 baron (arena, Apoint) token, 15 under (prison, Dpoint) token.
/// </summary>
public enum MAIL_TYPE
{
	MT_ITEMSEND = 1,
	MT_PGOLD_SEND = 4,
	MT_AP_SEND = 8,
	MT_BP_SEND = 9,
	MT_SP_SEND = 10,
	MT_MSG = 13,
	MT_PVPABILITY_SEND = 14,
	MT_PVEABILITY_SEND = 15,
}

/// <summary>PacketBattleInfoAns.BattleFlag, as BattleUI maps it: 1 battle, 2 account, 3 reward, 4 firewall.</summary>
public enum E_BATTLEFLAG
{
	Battle = 1,
	Account = 2,
	Reward = 3,
	FireWall = 4,
}
