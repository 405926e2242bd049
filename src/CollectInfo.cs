/*
 * Stores one collection byte per pet, up to 400, and converts the list to and from fixed 400-byte
 * buffers and bit arrays. The number of entries handled always comes from
 * DataLoader.m_PetDataList.GetCount().
 */
using System.IO;
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CollectInfo
{
    public byte[] CollectList = new byte[400];
}

public class CollectBinaryInfo 
{
	public bool sendflag;
	
	public CollectInfo collect = new CollectInfo();

	/// <summary>
	/// This constructor ignores data and leaves sendflag at false.
	/// </summary>
	public CollectBinaryInfo(byte[] data)
	{
	}

	public CollectBinaryInfo()
	{
		sendflag = false;
	}

	public byte[] serialize() 
	{
		MemoryStream _stream = new MemoryStream();

        for (int i = 0; i < DataLoader.m_PetDataList.GetCount(); ++i)
        {
            // Each entry is written as a two-byte short; on a little-endian machine, value 5
            // becomes 05 00. With 150 pets this writes 300 bytes, and 100 zero bytes follow to
            // reach 400. Above 200 pets no padding is added and the buffer grows past 400.
            _stream.Write(BitConverter.GetBytes((short)(collect.CollectList[i])), 0, 2);
		}

        long remain = 400L - _stream.Length;
        for (int i = 0; i < remain; ++i)
        {
            _stream.WriteByte(0);
        }

        byte[] bytes = _stream.ToArray();
		_stream.Close();
		_stream.Dispose();
		
		return bytes;
	}

	public System.Collections.BitArray serialize_bits() 
	{
		MemoryStream _stream = new MemoryStream();

		for (int i = 0; i < DataLoader.m_PetDataList.GetCount(); ++i)
		{
			// Only the first byte of the short is written, which on a little-endian machine is the
			// entry's own value. Each pet therefore takes one byte before the buffer is padded to
			// 400.
			_stream.Write(BitConverter.GetBytes((short)(collect.CollectList[i])), 0, 1);
		}


		long remain = 400L - _stream.Length;
		for (int i = 0; i < remain; ++i)
		{
			_stream.WriteByte(0);
		}
		
        // BitArray(byte[]) reads the lowest bit of each byte first, which matches ToByteArray.
        System.Collections.BitArray _bitarray = new System.Collections.BitArray(_stream.ToArray());
		_stream.Close();
		_stream.Dispose();
        
		return _bitarray;
	}

	public void deserialize(byte[] data)
	{	
		int count = 0;
		for (int i = 0; i < DataLoader.m_PetDataList.GetCount(); ++i)
		{
			collect.CollectList[i] = data[i];
			count++;
		}
	}

	public void deserialize_bits(System.Collections.BitArray _bitsdata)
	{	
		// Assumes the bits were produced by serialize_bits, one byte per pet in order.
		byte[] data = ToByteArray(_bitsdata);

		int count = 0;
		for (int i = 0; i < DataLoader.m_PetDataList.GetCount(); ++i)
		{
			collect.CollectList[i] = data[i];
			count++;
		}
	}

	/// <summary>
	/// Packs bits least-significant first within each byte. For example, 10 bits give 2 bytes.
	/// </summary>
	public static byte[] ToByteArray(System.Collections.BitArray _bits)
	{
		int numBytes = _bits.Count / 8;
		if (_bits.Count % 8 != 0) numBytes++;
		
		byte[] bytes = new byte[numBytes];
		int byteIndex = 0, bitIndex = 0;
		
		for (int i = 0; i < _bits.Count; i++)
		{
			// With bits 0 and 9 set, bit 0 sets bytes[0] to 1, and bit 9 lands in bytes[1] at
			// position 1, giving 2.
			if (_bits[i]) bytes[byteIndex] |= (byte)(1 << bitIndex);

			bitIndex++;
			if (bitIndex == 8) {
				bitIndex = 0;
				byteIndex++;
			}
		}
		
		return bytes;
	}

}
