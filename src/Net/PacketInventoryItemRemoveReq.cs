/*
 * Builds the item removal request, which names a character, the item, its position, a delete type
 * and a count. serialize writes the protocol id and then the five fields in declaration order.
 * deserialize reads them back in that same order, so a new field has to go in at the same spot in
 * both methods.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketInventoryItemRemoveReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Int64		itemIDX;
	    public Byte		ItemPos;
	    public Byte		DeleteType;
	    public Int16		count;
        public PacketInventoryItemRemoveReq() : base(getid()) { }
        public static Int16 getid() { return 3014; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(itemIDX);
            p.Write(ItemPos);
            p.Write(DeleteType);
            p.Write(count);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out itemIDX);
            p.Read(out ItemPos);
            p.Read(out DeleteType);
            p.Read(out count);
        }
        
        
    }
}
