namespace Net
{
	// The element records of the list answers that the code reads only through `new X(reader)`.
	// Their fields are the ones the screens use, with the types they use them as; where no code
	// fixes the order, it follows the nearest record that has one (named at each class).

	/// <summary>Jipsy/token shop entry (3102). Starts as SaleList (ItemCode, ItemEA, Price).</summary>
	public class JipsySaleList
	{
		public int    ItemCode;
		public int    ItemEA;
		public int    Price;
		public byte   BuyType;	// 1 gold, 2 cubic, 3 SoulItemCode items, 4 arena, 5 prison, 6 world coin (gamemanager.GetSpriteNameByBuyType)
		public byte   SoldOut;
		public int    SoulItemCode;
		public string ItemName;
		public JipsySaleList()
		{
		}
		public JipsySaleList(PacketReader r)
		{
			r.Read(out ItemCode);
			r.Read(out ItemEA);
			r.Read(out Price);
			r.Read(out BuyType);
			r.Read(out SoldOut);
			r.Read(out SoulItemCode);
			r.Read(out ItemName);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(ItemCode);
			w.Write(ItemEA);
			w.Write(Price);
			w.Write(BuyType);
			w.Write(SoldOut);
			w.Write(SoulItemCode);
			w.Write(ItemName);
		}
	}

	/// <summary>Friend request (3921); OtherUserList's order without CharacterIDX.</summary>
	public class FriendsReqList
	{
		public int    miAIdx;
		public string mcaNickname;
		public short  msAccLv;
		public byte   msCharacterJob;
		public short  msCharacterLv;
		public FriendsReqList()
		{
		}
		public FriendsReqList(PacketReader r)
		{
			r.Read(out miAIdx);
			r.Read(out mcaNickname);
			r.Read(out msAccLv);
			r.Read(out msCharacterJob);
			r.Read(out msCharacterLv);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(miAIdx);
			w.Write(mcaNickname);
			w.Write(msAccLv);
			w.Write(msCharacterJob);
			w.Write(msCharacterLv);
		}
	}

	/// <summary>Mail (3037). Type and AttachValue as PacketReadMailAns has them (MAIL_TYPE).</summary>
	public class MailList
	{
		public int    MailIDX;
		public int    Type;
		public string Msg;		// a localization key or the text itself (BiLocalization.Get(string))
		public int    AttachValue;
		public int    LastDate;	// minutes left
		public MailList()
		{
		}
		public MailList(PacketReader r)
		{
			r.Read(out MailIDX);
			r.Read(out Type);
			r.Read(out Msg);
			r.Read(out AttachValue);
			r.Read(out LastDate);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(MailIDX);
			w.Write(Type);
			w.Write(Msg);
			w.Write(AttachValue);
			w.Write(LastDate);
		}
	}

	/// <summary>Gacha result (3015): id and code as PartnerEQList starts.</summary>
	public class GachaGetItem
	{
		public long id;
		public int  Code;
		public GachaGetItem()
		{
		}
		public GachaGetItem(PacketReader r)
		{
			r.Read(out id);
			r.Read(out Code);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(id);
			w.Write(Code);
		}
	}

	/// <summary>Owned monster card (3054).</summary>
	public class MoncardGetUserList
	{
		public long CardIDX;
		public int  CardCode;
		public int  CardCount;
		public MoncardGetUserList()
		{
		}
		public MoncardGetUserList(PacketReader r)
		{
			r.Read(out CardIDX);
			r.Read(out CardCode);
			r.Read(out CardCount);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(CardIDX);
			w.Write(CardCode);
			w.Write(CardCount);
		}
	}

	/// <summary>Equipped monster card (3055). Slot is 1-based and a byte, as PacketMoncardEQUIPReq sends it.</summary>
	public class MoncardEQList
	{
		public int  EQCardIDX;
		public int  CardCode;
		public byte Slot;
		public int  CoolTimeSec;
		public MoncardEQList()
		{
		}
		public MoncardEQList(PacketReader r)
		{
			r.Read(out EQCardIDX);
			r.Read(out CardCode);
			r.Read(out Slot);
			r.Read(out CoolTimeSec);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(EQCardIDX);
			w.Write(CardCode);
			w.Write(Slot);
			w.Write(CoolTimeSec);
		}
	}

	/// <summary>Running server event (3094). EventValue is a ratio, or a percent for the discounts.</summary>
	public class EventList
	{
		public ServerEventType EventType;
		public float EventValue;
		public EventList()
		{
		}
		public EventList(PacketReader r)
		{
			byte type;
			r.Read(out type);
			EventType = (ServerEventType)type;
			r.Read(out EventValue);
		}
		public void serialize(PacketWriter w)
		{
			w.Write((byte)EventType);
			w.Write(EventValue);
		}
	}

	/// <summary>Item the quest may drop (3020); OnProtocol queues codes above 0.</summary>
	public class DropItem
	{
		public int ItemCode;
		public DropItem()
		{
		}
		public DropItem(PacketReader r)
		{
			r.Read(out ItemCode);
		}
		public void serialize(PacketWriter w)
		{
			w.Write(ItemCode);
		}
	}

	/// <summary>Item option of the item status answer (3023). Nothing reads a field of it, so it has none.</summary>
	public class EQItemStatus
	{
		public EQItemStatus()
		{
		}
		public EQItemStatus(PacketReader r)
		{
		}
		public void serialize(PacketWriter w)
		{
		}
	}

	/// <summary>Partner deck of the deck answer (3115). Nothing reads a field of it, so it has none.</summary>
	public class DeckListInfo
	{
		public DeckListInfo()
		{
		}
		public DeckListInfo(PacketReader r)
		{
		}
		public void serialize(PacketWriter w)
		{
		}
	}
}
