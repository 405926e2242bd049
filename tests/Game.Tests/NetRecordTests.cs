using System;
using Net;
using Xunit;

// Requests and answers through the game's own framing: CProtocol.serialize gives the frame
// (int32 length, swapped key, RC4 body with the trailing 'E'), and Open undoes it the way
// Protocolmodule's receive loop does before it hands the body to a handler.
public class NetRecordTests
{
	static byte[] Open(byte[] frame, out short id)
	{
		int len = BitConverter.ToInt32(frame, 0);
		Assert.Equal(frame.Length - 4, len);
		sbyte[] key = { (sbyte)frame[4], (sbyte)frame[5], (sbyte)frame[6], (sbyte)frame[7] };
		byte[] cipher = new byte[len - 4];
		Buffer.BlockCopy(frame, 8, cipher, 0, cipher.Length);
		byte[] plain = new RC4().DeCode(cipher, key);
		id = BitConverter.ToInt16(plain, 0);
		Assert.Equal((byte)'E', plain[plain.Length - 1]);
		byte[] body = new byte[plain.Length - 2];
		Buffer.BlockCopy(plain, 2, body, 0, body.Length);
		return body;
	}

	static CharacterListCharacterInfo Character(int idx, byte job)
	{
		CharacterListCharacterInfo c = new CharacterListCharacterInfo();
		c.CharacterIDX = idx;
		c.Slot = job;
		c.Job = job;
		c.LV = (short)(10 + job);
		c.EXP = 1234 * job;
		c.GloveItemCode = 100001;
		c.HeadItemCode = 100002;
		c.ShoesItemCode = 100003;
		c.ShoulderItemCode = 100004;
		c.LowerItemCode = 100005;
		c.UpperItemCode = 100006;
		c.LeftWeaponItemCode = 100007;
		c.RightWeaponCode = 100008 + job;
		return c;
	}

	[Fact]
	public void CharacterListRequestAndAnswerRoundTrip()
	{
		int length;
		short id;
		Open(new PacketCharacterListReq().serialize(out length), out id);
		Assert.Equal(PacketCharacterListReq.getid(), id);

		PacketCharacterListAns ans = new PacketCharacterListAns();
		ans.charInfos = new[] { Character(501, 1), Character(502, 2), Character(503, 3), Character(504, 4) };
		byte[] body = Open(ans.serialize(out length), out id);
		Assert.Equal(PacketCharacterListAns.getid(), id);

		PacketCharacterListAns got = new PacketCharacterListAns();
		got.deserialize(body);
		Assert.Equal(4, got.charInfos.Length);
		for (int i = 0; i < 4; ++i)
		{
			CharacterListCharacterInfo a = ans.charInfos[i], b = got.charInfos[i];
			Assert.Equal(new object[] { a.CharacterIDX, a.Slot, a.Job, a.LV, a.EXP, a.GloveItemCode, a.HeadItemCode, a.ShoesItemCode, a.ShoulderItemCode, a.LowerItemCode, a.UpperItemCode, a.LeftWeaponItemCode, a.RightWeaponCode },
				new object[] { b.CharacterIDX, b.Slot, b.Job, b.LV, b.EXP, b.GloveItemCode, b.HeadItemCode, b.ShoesItemCode, b.ShoulderItemCode, b.LowerItemCode, b.UpperItemCode, b.LeftWeaponItemCode, b.RightWeaponCode });
		}
	}

	// Per item: id 8 + code 4, then type 3: Count 2; type 1: ItemLV 2, Option1-4 16, Socket1-3 12,
	// AccrueSuccessRate 2; type 2: that and EqPos 2 (OnProtocol.ResponseInventoryItemList).
	[Theory]
	[InlineData(1, 44)]
	[InlineData(2, 46)]
	[InlineData(3, 14)]
	public void InventoryListAnswerCarriesTheItemsInTheHandlersLayout(byte type, int itemBytes)
	{
		PacketInventoryItemListReq req = new PacketInventoryItemListReq();
		req.CharacterIDX = 501;
		req.type = type;
		int length;
		short id;
		PacketInventoryItemListReq gotReq = new PacketInventoryItemListReq();
		gotReq.deserialize(Open(req.serialize(out length), out id));
		Assert.Equal(PacketInventoryItemListReq.getid(), id);
		Assert.Equal(type, gotReq.type);

		InventoryItem sword = new InventoryItem();
		sword.id = 9000000001L;
		sword.code = 110001;
		sword.ItemLV = 7;
		sword.Option1 = 11; sword.Option2 = 12; sword.Option3 = 13; sword.Option4 = 14;
		sword.Socket1 = 21; sword.Socket2 = 22; sword.Socket3 = 23;
		sword.AccrueSuccessRate = 300;
		sword.EqPos = 6;
		sword.Count = 5;

		PacketWriter w = new PacketWriter();
		w.writeProtocol(PacketInventoryItemListAns.getid());
		w.Write(type);
		w.Write((short)2);
		sword.serialize(w, type);
		sword.serialize(w, type);
		byte[] body = Open(w.getFlushedBuffer(out length), out id);
		Assert.Equal(PacketInventoryItemListAns.getid(), id);
		Assert.Equal(1 + 2 + 2 * itemBytes + 1, body.Length);

		PacketInventoryItemListAns ans = new PacketInventoryItemListAns();
		ans.deserialize(body);
		Assert.Equal(type, ans.Type);

		PacketReader r = new PacketReader(body);
		r.ReadByte();
		Assert.Equal(2, r.ReadInt16());
		InventoryItem a = new InventoryItem(r, type);
		InventoryItem b = new InventoryItem(r, type);
		Assert.Equal(1, r.available());
		Assert.Equal(sword.id, b.id);
		Assert.Equal(sword.code, b.code);
		if (type == 3)
		{
			Assert.Equal(5, b.Count);
			Assert.Equal(0, b.ItemLV);
			return;
		}
		Assert.Equal(1, b.Count);
		Assert.Equal(new object[] { sword.ItemLV, sword.Option1, sword.Option2, sword.Option3, sword.Option4, sword.Socket1, sword.Socket2, sword.Socket3, sword.AccrueSuccessRate },
			new object[] { b.ItemLV, b.Option1, b.Option2, b.Option3, b.Option4, b.Socket1, b.Socket2, b.Socket3, b.AccrueSuccessRate });
		Assert.Equal(type == 2 ? (short)6 : (short)0, b.EqPos);
	}

	// The shop list answer as its own serialize writes it (Type, the goods, RefreshCount), through the game's handler.
	[Fact]
	public void ShopListAnswerReadsBackTypeGoodsAndRefreshCount()
	{
		JipsySaleList good = new JipsySaleList();
		good.ItemCode = 110001;
		good.ItemEA = 1;
		good.Price = 500;
		good.BuyType = 1;
		good.ItemName = "Sword";
		PacketJipsyMarketListAns ans = new PacketJipsyMarketListAns();
		ans.Type = 3;
		ans.SaleItem = new[] { good, good };
		ans.RefreshCount = 2;
		int length;
		short id;
		OnProtocol.ResponseJipsyMarketList(Open(ans.serialize(out length), out id));

		Assert.Equal(2, NetDataManager.Instance.jipsyRefreshCount);
		JipsySaleItemList got = NetDataManager.Instance.jipsySaleList[3];
		Assert.Equal(3, got.type);
		Assert.Equal(2, got.items.Count);
		Assert.Equal(new object[] { 110001, 500, "Sword" }, new object[] { got.items[1].ItemCode, got.items[1].Price, got.items[1].ItemName });
	}

	// A partner record whose slots were never filled (a fresh one, or one read with version 0) saves and reads back.
	[Fact]
	public void PartnerRecordWithUnfilledSlotsSavesAndReadsBack()
	{
		PartnerBinaryData fresh = new PartnerBinaryData();
		PartnerBinaryData got = new PartnerBinaryData();
		got.deserialize(fresh.serialize());
		Assert.False(got.IsDiff(fresh));
	}

	// The chat stream: a two-byte character read with ReadChar leaves the next field where it was written.
	[Fact]
	public void ChatStreamReadsTheFieldAfterACharacter()
	{
		IPacketStream s = new IPacketStream();
		s.TCPStartWriteStream();
		s.WriteInt16((short)'K');
		s.WriteInt32(1234);
		s.StartReadStream();
		Assert.Equal('K', s.ReadChar());
		Assert.Equal(1234, s.ReadInt32());
	}

	// The quest list request as the game sends it: the server reads back the list type it carries.
	[Fact]
	public void QuestListRequestCarriesItsType()
	{
		PacketQuestListReq req = new PacketQuestListReq();
		req.type = 2;
		int length;
		short id;
		PacketQuestListReq got = new PacketQuestListReq();
		got.deserialize(Open(req.serialize(out length), out id));
		Assert.Equal(PacketQuestListReq.getid(), id);
		Assert.Equal(2, got.type);
	}
}
