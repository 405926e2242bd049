using System;

/// <summary>
/// The old player binary that PlayerBinaryData.deserialize migrates through Convert (versions 10
/// and below). Its layout, in PacketReader's byte order:
///   ver:int; then for ver > 1 only: job:byte, lv:short, atk, def, hp:float (the status as
///   fractions); then custume int[8] and activeskills short[4].
/// Version 1 and below hold no job, level or status: PlayerBinaryData takes job and level from
/// the played character and the status stays 0.
/// </summary>
public class PlayerBinaryInfo
{
	public int ver;
	public byte job;
	public short lv;
	public int[] custume = new int[8];
	public short[] activeskills = new short[4];
	public float atk;
	public float def;
	public float hp;

	public PlayerBinaryInfo()
	{
	}

	public PlayerBinaryInfo(byte[] buff)
	{
		deserialize(buff);
	}

	public void deserialize(byte[] buff)
	{
		PacketReader reader = new PacketReader(buff);
		reader.Read(out ver);
		if (ver > 1)
		{
			reader.Read(out job);
			reader.Read(out lv);
			reader.Read(out atk);
			reader.Read(out def);
			reader.Read(out hp);
		}
		for (int i = 0; i < custume.Length; ++i)
		{
			reader.Read(out custume[i]);
		}
		for (int i = 0; i < activeskills.Length; ++i)
		{
			reader.Read(out activeskills[i]);
		}
	}

	/// <summary>Writes the same layout (for tests and tools that make old records).</summary>
	public byte[] serialize()
	{
		PacketWriter writer = new PacketWriter();
		writer.Write(ver);
		if (ver > 1)
		{
			writer.Write(job);
			writer.Write(lv);
			writer.Write(atk);
			writer.Write(def);
			writer.Write(hp);
		}
		for (int i = 0; i < custume.Length; ++i)
		{
			writer.Write(custume[i]);
		}
		for (int i = 0; i < activeskills.Length; ++i)
		{
			writer.Write(activeskills[i]);
		}
		byte[] buffer = new byte[writer.BaseStream.Length];
		writer.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
		writer.BaseStream.Read(buffer, 0, buffer.Length);
		return buffer;
	}
}
