/*
 * Builds the equip request from a character index, an item index, an item code and the slotOnEquip
 * byte. serialize writes the protocol id and those four fields in declaration order, and
 * deserialize reads them in the same order. Any mismatch in order or type between the two methods
 * would shift every later field.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemEQUIPReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Int64		itemIDX;
	    public Int32		ItemCode;
	    public Byte		slotOnEquip;
        public PacketItemEQUIPReq() : base(getid()) { }
        public static Int16 getid() { return 3011; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(itemIDX);
            p.Write(ItemCode);
            p.Write(slotOnEquip);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out itemIDX);
            p.Read(out ItemCode);
            p.Read(out slotOnEquip);
        }
        
        
    }
}
