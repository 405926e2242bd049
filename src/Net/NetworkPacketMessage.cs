/*
 * Defines wire records for dungeon, world-boss, payment and town data. Each record has a
 * constructor that reads its fields from a PacketReader and a serialize method that writes them to
 * a PacketWriter in the same order, so the two must always be changed together. Fields are read by
 * position with no tags, so a type or order mismatch shifts every later field. PacketPaymentReq
 * instead derives from CProtocol and builds a whole packet with its protocol id in front.
 */
using UnityEngine;

namespace Net
{
/// <summary>
/// One player row, laid out as int, byte, short, byte in both the reader constructor and serialize.
/// </summary>
public class UnderDungeonPlayerList
{
	/// <summary>
	/// 캐릭터 IDX
	public int CharIDX;
	/// <summary>
	/// 직업쿼드 {법사, 무사, 사제, 궁수}
	public byte Job;
	/// <summary>
	/// 레벨
	public short LV;
	/// <summary>
	/// 현재 HP
	public byte HP;

	/// <summary>
	/// The empty constructor leaves every field zero, for filling in by hand before serialize.
	/// </summary>
	public UnderDungeonPlayerList()
	{
	}

	public UnderDungeonPlayerList(PacketReader r)
	{
		r.Read(out CharIDX);
		r.Read(out Job);
		r.Read(out LV);
		r.Read(out HP);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(CharIDX);
		w.Write(Job);
		w.Write(LV);
		w.Write(HP);
	}

}

/// <summary>
/// One world-boss entry, laid out as int, int, short in both directions.
/// </summary>
public class WorldBossGetData
{
	/// <summary>
	/// 계정IDX
	public int AccountIDX;

	/// <summary>
	/// 데미지 
	public int Damage;

	/// <summary>
	/// 공격횟수 
	public short AtkCount;

	public WorldBossGetData()
	{
	}

	public WorldBossGetData(PacketReader r)
	{
		r.Read(out AccountIDX);
		r.Read(out Damage);
		r.Read(out AtkCount);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(AccountIDX);
		w.Write(Damage);
		w.Write(AtkCount);
	}

}

/// <summary>
/// PartnerIDX is a long, unlike the int ids in the other records, so the reader must use the long
/// overload or every later field is misaligned.
/// </summary>
public class UnderDungeonPartnerList
{
	/// <summary>
	/// 파트너 IDX
	public long PartnerIDX;
	/// <summary>
	/// 파트너 코드 (서버테이블참조)
	public int PartnerCode;
	/// <summary>
	/// 파트너 HP 
	public byte PartnerHP;

	public UnderDungeonPartnerList()
	{
	}

	public UnderDungeonPartnerList(PacketReader r)
	{
		r.Read(out PartnerIDX);
		r.Read(out PartnerCode);
		r.Read(out PartnerHP);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(PartnerIDX);
		w.Write(PartnerCode);
		w.Write(PartnerHP);
	}

}

/// <summary>
/// One dungeon floor: index, clear flag, an enemy code and level, five enemy HP bytes and five buff
/// code/value pairs.
/// </summary>
public class UnderDungeonFloorList
{
	/// <summary>
	/// 유저 던젼 층 
	public byte FloorIDX;

	/// <summary>
	/// 해당 층을 깨는 조건을 만족했는지 (0보다크면 만족) 
	public byte Cleared;

	/// <summary>
	/// 몬스터 코드 
	public int EnemyCode;

	/// <summary>
	/// 몬스터 레벨 
	public short EnemyLV;

	/// <summary>
	/// 몬스터 1HP 
	public byte Enemy1HP;

	/// <summary>
	/// 몬스터 2HP 
	public byte Enemy2HP;

	/// <summary>
	/// 몬스터 3HP 
	public byte Enemy3HP;

	/// <summary>
	/// 몬스터 4HP 
	public byte Enemy4HP;

	/// <summary>
	/// 몬스터 5HP 
	public byte Enemy5HP;

	/// <summary>
	/// 버프코드1 
	public int BuffCode1;

	/// <summary>
	/// 버프코드2 
	public int BuffCode2;

	/// <summary>
	/// 버프코드3 
	public int BuffCode3;

	/// <summary>
	/// 버프코드4 
	public int BuffCode4;

	/// <summary>
	/// 버프코드5 
	public int BuffCode5;

	/// <summary>
	/// 버프값1 
	public byte BuffValue1;

	/// <summary>
	/// 버프값2 
	public byte BuffValue2;

	/// <summary>
	/// 버프값3 
	public byte BuffValue3;

	/// <summary>
	/// 버프값4 
	public byte BuffValue4;

	/// <summary>
	/// 버프값5 
	public byte BuffValue5;

	public UnderDungeonFloorList()
	{
	}

	public UnderDungeonFloorList(PacketReader r)
	{
		r.Read(out FloorIDX);
		r.Read(out Cleared);
		r.Read(out EnemyCode);
		r.Read(out EnemyLV);
		r.Read(out Enemy1HP);
		r.Read(out Enemy2HP);
		r.Read(out Enemy3HP);
		r.Read(out Enemy4HP);
		r.Read(out Enemy5HP);
		// From here each buff code is immediately followed by its value, not in declaration order,
		// where all codes come before all values; serialize interleaves them in the same way.
		r.Read(out BuffCode1);
		r.Read(out BuffValue1);
		r.Read(out BuffCode2);
		r.Read(out BuffValue2);
		r.Read(out BuffCode3);
		r.Read(out BuffValue3);
		r.Read(out BuffCode4);
		r.Read(out BuffValue4);
		r.Read(out BuffCode5);
		r.Read(out BuffValue5);

	}

	public void serialize(PacketWriter w)
	{
		w.Write(FloorIDX);
		w.Write(Cleared);
		w.Write(EnemyCode);
		w.Write(EnemyLV);
		w.Write(Enemy1HP);
		w.Write(Enemy2HP);
		w.Write(Enemy3HP);
		w.Write(Enemy4HP);
		w.Write(Enemy5HP);
		w.Write(BuffCode1);
		w.Write(BuffValue1);
		w.Write(BuffCode2);
		w.Write(BuffValue2);
		w.Write(BuffCode3);
		w.Write(BuffValue3);
		w.Write(BuffCode4);
		w.Write(BuffValue4);
		w.Write(BuffCode5);
		w.Write(BuffValue5);

	}

}

/// <summary>
/// Client request with protocol id 3900; only serialize does any work, and deserialize ignores its
/// input.
/// </summary>
public class PacketPaymentReq : CProtocol
{
	/// <summary>
	/// 요청받을 마켓타입(1=MM,2=Steam)
	public byte bMartetType;
	/// <summary>
	/// 마켓코드
	public string LongTextParan1;
	/// <summary>
	/// 개인고유인증코드
	public string LongTextParan2;
	/// <summary>
	/// 실시간 조회한 게임내 발급테이블 기준코드 (참조테이블 PaymentItem)
	public int ItemCode;
	/// <summary>
	/// 패키지상품 여부 (0기본상품 1애플Host만 가능)
	public byte PackageFlg;
	/// <summary>
	/// 지급형태 (0인앱구매직복지급1직복푸시요청)
	public byte SendType;

	/// <summary>
	/// Hands its own id to the CProtocol base.
	/// </summary>
	public PacketPaymentReq()
		: base(getid())
	{
	}

	/// <summary>
	/// 'new' hides the base getid, so callers must name this class to get 3900, as serialize does.
	/// </summary>
	public new static short getid()
	{
		return 3900;
	}

	public override byte[] serialize(out int length)
	{
		var writer = new PacketWriter();

		// The id goes first so the receiver can dispatch on it before reading the fields.
		writer.writeProtocol(PacketPaymentReq.getid());

		writer.Write(bMartetType);
		// The two strings use writeStringLong rather than Write, so the receiving side must read
		// them in the matching long-string form.
		writer.writeStringLong(LongTextParan1);
		writer.writeStringLong(LongTextParan2);
		writer.Write(ItemCode);
		writer.Write(PackageFlg);
		writer.Write(SendType);

		return writer.getFlushedBuffer(out length);
	}

	public override void deserialize(byte[] buff)
	{
	}
}

/// <summary>
/// Response type reporting the same id 3900; it has no fields, writes nothing and reads nothing.
/// </summary>
public class PacketPaymentAns : CProtocol
{

	public PacketPaymentAns()
	{
	}

	public new static short getid()
	{
		return 3900;
	}

	/// <summary>
	/// Nothing is written before flushing; if the result is a zero-length buffer,
	/// Protocolmodule.send skips the socket and calls RecivePacket instead.
	/// </summary>
	public override byte[] serialize(out int length)
	{
		PacketWriter writer = new PacketWriter();

		return writer.getFlushedBuffer(out length);
	}

	public override void deserialize(byte[] buff)
	{

	}
}

/// <summary>
/// StartDate travels as a plain string between the two leading ints and EndDateSec.
/// </summary>
public class WorldBossGetList
{
	/// <summary>
	/// 보스탄생 IDX
	/// 레이드 던젼 입장시 레이드던젼 IDX값으로 사용
	public int BossIDX;

	/// <summary>
	/// 테이블체크(WorldBoss)
	public int BossCode;

	/// <summary>
	/// yyyy-mm-dd hh:mi:ss 형태로 출력( 2012-10-05 11:35:22 )
	public string StartDate;

	/// <summary>
	/// 종료시간(초치기)
	/// -7700(24시간미만)
	/// 86000(24시간이상)
	public int EndDateSec;

	public WorldBossGetList()
	{
	}

	public WorldBossGetList(PacketReader r)
	{
		r.Read(out BossIDX);
		r.Read(out BossCode);
		r.Read(out StartDate);
		r.Read(out EndDateSec);

	}

	public void serialize(PacketWriter w)
	{
		w.Write(BossIDX);
		w.Write(BossCode);
		w.Write(StartDate);
		w.Write(EndDateSec);


	}

}

/// <summary>
/// Carries the single byte aaa, read and written unchanged.
/// </summary>
public class WeekBuff
{

	public byte aaa;

	public WeekBuff()
	{
	}

	public WeekBuff(PacketReader r)
	{
		r.Read(out aaa);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(aaa);
	}

}

/// <summary>
/// Nick is read right after characterId, and the eight equipment item codes follow position, angle
/// and action in the same fixed order in both methods.
/// </summary>
public class TownInitCharacterInfo
{

	public int characterId;
	public string Nick;
	public byte jobCode;
	public short x;
	public short z;
	public float angle;
	public byte action;

	public int GloveItemCode;
	public int HeadItemCode;
	public int ShoesItemCode;
	public int ShoulderItemCode;
	public int LowerItemCode;
	public int UpperItemCode;
	public int LeftWeaponItemCode;
	public int RightWeaponItemCode;

	public TownInitCharacterInfo()
	{
	}

	public TownInitCharacterInfo(PacketReader r)
	{
		r.Read(out characterId);
		r.Read(out Nick);
		r.Read(out jobCode);
		r.Read(out x);
		r.Read(out z);
		r.Read(out angle);
		r.Read(out action);

		r.Read(out GloveItemCode);
		r.Read(out HeadItemCode);
		r.Read(out ShoesItemCode);
		r.Read(out ShoulderItemCode);
		r.Read(out LowerItemCode);
		r.Read(out UpperItemCode);
		r.Read(out LeftWeaponItemCode);
		r.Read(out RightWeaponItemCode);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(characterId);
		w.Write(Nick);
		w.Write(jobCode);
		w.Write(x);
		w.Write(z);
		w.Write(angle);
		w.Write(action);

		w.Write(GloveItemCode);
		w.Write(HeadItemCode);
		w.Write(ShoesItemCode);
		w.Write(ShoulderItemCode);
		w.Write(LowerItemCode);
		w.Write(UpperItemCode);
		w.Write(LeftWeaponItemCode);
		w.Write(RightWeaponItemCode);

	}

}

/// <summary>
/// 타운 입장시  이미 있던 캐릭터들의 정보 받기 ( 캐릭터 ID 만 지정해서 넘어오는 녀석버전)
public class TownGetStatusCharacterInfo
{
	/// <summary>
	/// cid
	public int characterId;
	/// <summary>
	/// 위치 
	public Vector3 postion;
	/// <summary>
	/// 각도
	public float angle;
	/// <summary>
	/// 행동
	public byte action;
	/// <summary>
	/// 보내는시간
	public float time;

	public TownGetStatusCharacterInfo()
	{
	}

	/// <summary>
	/// The position is read as one Vector3 through the reader's Vector3 overload, unlike the short
	/// x and z of the other town records.
	/// </summary>
	public TownGetStatusCharacterInfo(PacketReader r)
	{
		r.Read(out characterId);
		r.Read(out postion);
		r.Read(out angle);
		r.Read(out action);
		r.Read(out time);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(characterId);
		w.Write(postion);
		w.Write(angle);
		w.Write(action);
		w.Write(time);
	}

}

/// <summary>
/// 타운 입장시  이미 있던 캐릭터들의 정보 받기  ( 7울 14일 구버젼)
public class TownCharacterInfo
{

	public int id;
	public short x;
	public short z;
	public float angle;
	public byte action;

	public TownCharacterInfo()
	{
	}

	/// <summary>
	/// Only short x and z are read, so this record carries no height.
	/// </summary>
	public TownCharacterInfo(PacketReader r)
	{
		r.Read(out id);
		r.Read(out x);
		r.Read(out z);
		r.Read(out angle);
		r.Read(out action);
	}

	public void serialize(PacketWriter w)
	{
		w.Write(id);
		w.Write(x);
		w.Write(z);
		w.Write(angle);
		w.Write(action);
	}

}

}
