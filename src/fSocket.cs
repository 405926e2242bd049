/*
 * Holds client-side lists built from packets, plus the binary reader and writer that carry packet
 * data. PacketReader wraps a received byte array and adds typed Read overloads and length-prefixed
 * UTF-16 strings. PacketWriter writes the matching format into a growing memory stream.
 * getFlushedBuffer copies everything written so far, appends one trailing byte and passes the
 * result through mRC4.EnCode. The string overrides on both sides make base-class ReadString and
 * Write(string) use the same prefixed format.
 */
using System.Text;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using Net;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

// simple inventory data
public class InventoryItemList
{
    public byte type = 0;
    public List<Net.InventoryItem> items = new List<Net.InventoryItem>();

    public InventoryItemList() { }
    /// <summary>
    /// ToList copies the packet array into a new list, so later changes to items do not touch the
    /// array; a null array throws.
    /// </summary>
    public InventoryItemList(byte packetType, Net.InventoryItem[] packetItems)
    {
        type = packetType;
        items = packetItems.ToList();
    }

    /// <summary>
    /// Linear search that returns the first item whose id matches, or null when none does.
    /// </summary>
    public Net.InventoryItem Find( long itemID )
    {
        for( int i = 0; i < items.Count; ++i )
        {
            if( items[i].id == itemID )
                return items[i];
        }
            
        return null;
    }

    public bool IsContain(int itemCode)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i].code == itemCode)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Sums Count across every entry with the given code, so a code split over stacks of 3 and 5
    /// yields 8; returns 0 when the code is absent.
    /// </summary>
    public int IsCount(int itemCode)
    {
        int count = 0;
        for (int i = 0; i < items.Count; ++i)
        {
            if (items[i].code == itemCode)
                count += items[i].Count;
        }

        return count;
    }
}

// market
public class SaleItemList
{
    public byte type = 0;
    public List<Net.SaleList> items = new List<Net.SaleList>();

    public SaleItemList() { }
    public SaleItemList(byte packetType, Net.SaleList[] packetItems)
    {
        type = packetType;
        items = packetItems.ToList();
    }
}

// jipsy
public class JipsySaleItemList
{
    public byte type = 0;
    public List<Net.JipsySaleList> items = new List<Net.JipsySaleList>();

    public JipsySaleItemList() { }
    public JipsySaleItemList(byte packetType, Net.JipsySaleList[] packetItems)
    {
        type = packetType;
        items = packetItems.ToList();
    }
}

// read packet from buffer
public class PacketReader : BinaryReader
{
	/// <summary>
	/// The stream is created non-writable over the caller's array, so the reader never changes that
	/// array.
	/// </summary>
	public PacketReader(byte[] buffer)
		: base(new MemoryStream(buffer, false))
	{
	}

    /// <summary>
    /// Number of unread bytes, from the stream's current position to its end.
    /// </summary>
    public long available()
    {
        return this.BaseStream.Length - this.BaseStream.Position;
    }

    public byte readByte()
    {
        return this.ReadByte();
    }

    public sbyte readSByte()
    {
        return this.ReadSByte();
    }

	public short readShort()
	{
		return this.ReadInt16();
	}

	public ushort readUShort()
	{
		return this.ReadUInt16();
	}

	public int readInteger()
	{
		return this.ReadInt32();
	}

    public uint readUInteger()
    {
        return this.ReadUInt32();
    }

	public long readLongInteger()
	{
		return this.ReadInt64();
	}

	/// <summary>
	/// The one-byte prefix counts the UTF-16 text plus a 2-byte terminator, so "AB" arrives as
	/// prefix 6, four text bytes, then two bytes that are read and discarded. A prefix of 0 yields
	/// an empty string and consumes nothing further.
	/// </summary>
	public string readString()
	{
		int length = this.ReadByte();
		string ret = string.Empty;
		if (length != 0)
		{
			ret = Encoding.Unicode.GetString(this.ReadBytes(length - 2));
			Encoding.Unicode.GetString(this.ReadBytes(2));
		}

		return ret;
	}
    /// <summary>
    /// Routes BinaryReader's own ReadString, and so any base-class string read, to the
    /// byte-prefixed format above instead of the default length encoding.
    /// </summary>
    public override string ReadString()
    {
        return readString();
    }
    

    /// <summary>
    /// Reads one byte fewer than the prefix states and decodes them as ASCII; a prefix of 6 reads 5
    /// bytes.
    /// </summary>
    public string readAsciiString()
    {        
        int length = this.ReadByte() - 1;
        
        string strData = Encoding.ASCII.GetString(base.ReadBytes(length));        
        return strData;        
    }

	/// <summary>
	/// Same layout as readString but with a two-byte unsigned prefix, matching the short prefix
	/// writeStringLong writes.
	/// </summary>
	public string readLongString()
	{
		int length = this.ReadUInt16();
		string ret = string.Empty;
		if (length != 0)
		{
			ret = Encoding.Unicode.GetString(this.ReadBytes(length - 2));
			this.ReadBytes(2);
		}

		return ret;
	}

	public void skip(int length)
	{
		this.ReadBytes(length);
	}

	public void Read(out short value)
	{
		value = ReadInt16();
	}

	public void Read(out ushort value)
	{
		value = ReadUInt16();
	}

	public void Read(out int value)
	{
		value = ReadInt32();
	}

	public void Read(out uint value)
	{
		value = ReadUInt32();
	}

	public void Read(out long value)
	{
		value = ReadInt64();
	}

	public void Read(out byte value)
	{
		value = ReadByte();
	}

	public void Read(out sbyte value)
	{
		value = ReadSByte();
	}

	public void Read(out string value)
	{
		value = readString();
	}

	public void Read(out float value)
	{
		value = ReadSingle();
	}

	/// <summary>
	/// Reads x, y and z as three 4-byte floats, the order Write(Vector3) uses.
	/// </summary>
	public void Read(out Vector3 value)
	{
		value.x = ReadSingle();
		value.y = ReadSingle();
		value.z = ReadSingle();
	}
    
    public void Read(out bool value)
    {
        value = ReadBoolean();
    }
    
}

// writes packet to buffer
public class PacketWriter : BinaryWriter
{
    public bool disconnected = false;

	/// <summary>
	/// Per-writer instance, used only by getFlushedBuffer.
	/// </summary>
	private RC4 mRC4 = new RC4();

	public PacketWriter()
		: base(new MemoryStream())
	{
	}

	public PacketWriter(int writeBufferLength)
		: base(new MemoryStream(writeBufferLength))
	{
	}

	public void writeProtocol(short protocol)
	{
		base.Write(protocol);
	}

	/// <summary>
	/// Writes a one-byte prefix equal to text length plus 2, then the UTF-16 bytes, then two zero
	/// bytes, matching readString. The prefix is cast to byte, so only strings up to 126 UTF-16
	/// code units get a correct prefix.
	/// </summary>
	public void writeString(string p)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(p);
		base.Write((byte)(bytes.Length + 2));
		this.Write(bytes);
		this.skip(2, 0);
	}

	public void writeStringLong(string p)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(p);
		base.Write((short)(bytes.Length + 2));
		this.Write(bytes);
		this.skip(2, 0);
	}

	public void skip(int length, byte byteFill)
	{
		while (length-- > 0)
		{
			base.Write(byteFill);
		}
	}

    /// <summary>
    /// Makes every Write(string) call, including base-class ones, use writeString's format.
    /// </summary>
    public override void Write(string value)
    {
        this.writeString(value);
    }

    public void writeByte(byte b) { base.Write(b); }
    public void writeShort(short s) { base.Write(s); }
    public void writeInteger(int i) { base.Write(i); }
    public void writeLongInteger(long li) { base.Write(li); }
    public void Write(Vector3 value)
    {
        base.Write(value.x);
        base.Write(value.y);
        base.Write(value.z);
    }

	public byte[] getFlushedBuffer(out int length)
	{
		// The extra slot holds a trailing byte that is always the character 'E', whatever the
		// contents.
		byte[] buf = new byte[base.BaseStream.Length + 1]; // + 1 checksum
		// Copying starts at the beginning and leaves the position at the end, and nothing is
		// cleared, so a second call returns everything written before plus anything written since.
		base.BaseStream.Seek(0, SeekOrigin.Begin);
		base.BaseStream.Read(buf, 0, buf.Length);
		buf[buf.Length - 1] = (byte)'E'; // checksum
		// length reports the size of the array EnCode returns, not the stream length.
		byte[] encrypted = mRC4.EnCode(buf);
		length = encrypted.Length;
		return encrypted;
	}
}
