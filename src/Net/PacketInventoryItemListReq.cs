/*
 * Builds the inventory list request. serialize writes the protocol id, then CharacterIDX and type
 * in that order, and deserialize reads the same two fields in the same order. The order of the two
 * writes must stay matched to the two reads.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketInventoryItemListReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Byte		type;
        public PacketInventoryItemListReq() : base(getid()) { }
        public static Int16 getid() { return 3010; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(type);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out type);
        }
        
        
    }
}
