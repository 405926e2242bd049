/*
 * Builds an item move request: the character, the item index, the fromInvenOrChestOrEquip and
 * toInvenOrChestOrEquip bytes, an equip slot and a count. serialize writes the protocol id and
 * then the six fields in declaration order. deserialize reads them back in the same order and with
 * the same widths.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemMoveReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Int64		itemIDX;
	    public Byte		fromInvenOrChestOrEquip;
	    public Byte		toInvenOrChestOrEquip;
	    public Byte		slotOnEquip;
	    /// <summary>
	    /// count is the only Int16 in this message and is written last, after slotOnEquip.
	    /// </summary>
	    public Int16		count;
        public PacketItemMoveReq() : base(getid()) { }
        public static Int16 getid() { return 3011; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(itemIDX);
            p.Write(fromInvenOrChestOrEquip);
            p.Write(toInvenOrChestOrEquip);
            p.Write(slotOnEquip);
            p.Write(count);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out itemIDX);
            p.Read(out fromInvenOrChestOrEquip);
            p.Read(out toInvenOrChestOrEquip);
            p.Read(out slotOnEquip);
            p.Read(out count);
        }
        
        
    }
}
