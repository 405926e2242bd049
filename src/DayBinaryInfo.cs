/*
 * Converts a dayInfo record of thirteen 32-bit integer counters to and from a fixed 100-byte
 * buffer. Both directions use the same field order, with BitConverter's host byte order.
 */
using UnityEngine;
using System.IO;
using System;

public class DayBinaryInfo {
	/// <summary>
	/// Set false by the parameterless constructor and not read here.
	/// </summary>
	public bool sendflag;
	public dayInfo day;

	public DayBinaryInfo(byte[] data){
		
	}
	public DayBinaryInfo(){
		sendflag = false;
	}


	public byte[] serialize(){
		MemoryStream stream = new MemoryStream();

		// The write order must match the read order in deserialize, field for field.
		stream.Write(BitConverter.GetBytes(day.ver),0,4);
		stream.Write(BitConverter.GetBytes(day.ChallengeClear),0,4);
		stream.Write(BitConverter.GetBytes(day.RaidBossClear),0,4);
		stream.Write(BitConverter.GetBytes(day.ArenaClear),0,4);
		stream.Write(BitConverter.GetBytes(day.ReChargeGold),0,4);

		stream.Write(BitConverter.GetBytes(day.DungeonClear),0,4);
		stream.Write(BitConverter.GetBytes(day.EliteClear),0,4);
		stream.Write(BitConverter.GetBytes(day.Empty),0,4);
		stream.Write(BitConverter.GetBytes(day.UnderDungeonClear),0,4);
		stream.Write(BitConverter.GetBytes(day.EnhenceEquip),0,4);

		stream.Write(BitConverter.GetBytes(day.EnhencePartner),0,4);
		stream.Write(BitConverter.GetBytes(day.SummonPartner),0,4);
		stream.Write(BitConverter.GetBytes(day.SummonEquip),0,4);

		// Thirteen 4-byte fields take 52 bytes, so 48 zero bytes are added to make a 100-byte
		// result.
		long checkLength = 100 - stream.Length;
		for(int i =0;i<checkLength;i++)
		{
			stream.WriteByte(0);
		}
		byte[] Outputdata = stream.ToArray();

		stream.Close ();
		stream.Dispose ();
		return Outputdata;
	}

	/// <summary>
	/// Reads only the first 52 bytes and ignores the padding; BitConverter throws if data has fewer
	/// than 52 bytes.
	/// </summary>
	public void deserialize(byte[] data){
		int pos = 0;
		
		day.ver = BitConverter.ToInt32(data,0);
		pos += 4;
		day.ChallengeClear = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.RaidBossClear = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.ArenaClear = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.ReChargeGold = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.DungeonClear = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.EliteClear = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.Empty = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.UnderDungeonClear = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.EnhenceEquip = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.EnhencePartner = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.SummonPartner = BitConverter.ToInt32(data,pos);
		pos += 4;
		day.SummonEquip = BitConverter.ToInt32(data,pos);
		pos += 4;
	}
}
