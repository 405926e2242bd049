/*
 * Converts an AchieveInfo to and from a flat byte record of RECORD_SIZE bytes. serialize writes
 * each counter as a 4-byte int in one fixed order and pads the rest with zeros. deserialize walks
 * the same order with a running offset and stops at the first counter the array is too short to
 * hold. The two methods share nothing but that field order, so a counter added to one must go into
 * the other at the same position. Appending at the end keeps shorter, older records readable. The
 * byte[] constructor decodes at once, while the parameterless one leaves achieve null until a
 * caller assigns it.
 */
using System;
using System.IO;

/// <summary>
/// Packs AchieveInfo into the fixed 300-byte record the server keeps (PacketAchieveSetBINReq and
/// PacketWorldLoginAns carry 300 bytes), the way DayBinaryInfo packs dayInfo: each counter a 4-byte
/// int in the machine's byte order, in AchieveInfo's declaration order (ver, the hero groups, the
/// secret achievements), 50 ints = 200 bytes, then zeros.
/// </summary>
public class AchieveBinaryInfo
{
	/// <summary>
	/// Total record length in bytes. serialize pads up to it, while deserialize never checks it and
	/// reads only the 200 bytes that the 50 counters occupy.
	/// </summary>
	public const int RECORD_SIZE = 300;

	/// <summary>
	/// Neither serialize nor deserialize touches this field. Both constructors leave it false, the
	/// byte[] one through the field default.
	/// </summary>
	public bool sendflag;
	/// <summary>
	/// This is null after the parameterless constructor and never null after deserialize, which
	/// replaces it with a new AchieveInfo before any length check.
	/// </summary>
	public AchieveInfo achieve;

	/// <summary>
	/// Decodes data immediately. A null or short array still yields an AchieveInfo, with the
	/// counters it could not decode left as AchieveInfo's constructor sets them.
	/// </summary>
	public AchieveBinaryInfo(byte[] data)
	{
		deserialize(data);
	}

	/// <summary>
	/// Leaves achieve null, so achieve must be assigned before serialize is called, or the first
	/// GetBytes call dereferences null.
	/// </summary>
	public AchieveBinaryInfo()
	{
		sendflag = false;
	}

	/// <summary>
	/// Returns a new array of exactly RECORD_SIZE bytes as long as the counters fit: 50 counters x
	/// 4 bytes = 200 bytes, then 300 - 200 = 100 zero bytes.
	/// </summary>
	public byte[] serialize()
	{
		MemoryStream stream = new MemoryStream();

		// Each GetBytes(int) gives 4 bytes, so a count of 4 writes all of them. The order of these
		// writes is the record layout that deserialize reads back.
		stream.Write(BitConverter.GetBytes(achieve.ver), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.GuardianLv), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.MageLv), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.BerserkerLv), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.HunterLv), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ClanLv), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.one_RankClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.two_RankClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.three_RankClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.four_RankClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.five_RankClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.six_RankClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.HoildomCnt), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.MixCnt), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.PetLv60), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.PetEnchentSuccess), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.PetEnchentFail), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ItemEnchentSuccess), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ItemEnchentFail), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.PetCollect), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.SItemCollect), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.SSItemCollect), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.RaidBossClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.WorldBossCnt), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ArenaLossCnt), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ArenaVictoryCnt), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.RewardGoldCollect), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.PrimiumPtCollect), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.SummonPiece), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.FacePartner), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.AllCharLv), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.Login365), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.BossZombieClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.BakuClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.GrafellClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.AresheClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.RaFruzeClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.BeraClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.MagronClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.JargonClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.JomaClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ArkmaClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.TartosClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.AstradClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.EndarasaClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.KargassClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.RakusanClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.ViperClear), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.Arena300Win), 0, 4);
		stream.Write(BitConverter.GetBytes(achieve.RpGetS), 0, 4);

		// The padding only ever adds bytes. With more than 75 counters the stream would pass
		// RECORD_SIZE, checkLength would be negative, and the loop would not run, so the result
		// would be longer than 300 bytes rather than cut.
		long checkLength = RECORD_SIZE - stream.Length;
		for (int i = 0; i < checkLength; i++)
		{
			stream.WriteByte(0);
		}
		// ToArray copies the written bytes out before the stream is closed.
		byte[] Outputdata = stream.ToArray();

		stream.Close();
		stream.Dispose();
		return Outputdata;
	}

	/// <summary>
	/// Reads the ints in serialize's order. A shorter record (an older version) leaves the counters
	/// it does not hold at zero.
	/// </summary>
	public void deserialize(byte[] data)
	{
		// A fresh object is made on every call, so nothing from an earlier decode survives, and
		// achieve is set even when data is null.
		achieve = new AchieveInfo();
		if (data == null)
			return;

		// pos is the offset of the next counter, and each step reads only if 4 bytes remain from
		// there. For example, a 10-byte array gives ver from bytes 0-3 and GuardianLv from bytes
		// 4-7. Then 8 + 4 = 12 > 10 returns, so MageLv onward stay unread and the last 2 bytes are
		// ignored.
		int pos = 0;
		if (pos + 4 > data.Length) return;
		achieve.ver = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.GuardianLv = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.MageLv = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.BerserkerLv = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.HunterLv = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ClanLv = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.one_RankClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.two_RankClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.three_RankClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.four_RankClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.five_RankClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.six_RankClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.HoildomCnt = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.MixCnt = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.PetLv60 = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.PetEnchentSuccess = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.PetEnchentFail = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ItemEnchentSuccess = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ItemEnchentFail = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.PetCollect = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.SItemCollect = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.SSItemCollect = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.RaidBossClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.WorldBossCnt = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ArenaLossCnt = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ArenaVictoryCnt = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.RewardGoldCollect = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.PrimiumPtCollect = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.SummonPiece = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.FacePartner = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.AllCharLv = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.Login365 = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.BossZombieClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.BakuClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.GrafellClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.AresheClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.RaFruzeClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.BeraClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.MagronClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.JargonClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.JomaClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ArkmaClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.TartosClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.AstradClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.EndarasaClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.KargassClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.RakusanClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.ViperClear = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		achieve.Arena300Win = BitConverter.ToInt32(data, pos);
		pos += 4;
		if (pos + 4 > data.Length) return;
		// After this last counter pos is 200, so a full 300-byte record leaves its 100 padding
		// bytes unread.
		achieve.RpGetS = BitConverter.ToInt32(data, pos);
		pos += 4;
	}
}
