/*
 * Builds the item use request from the item index, a target index, a type byte and an Int16
 * useCount. serialize writes the protocol id and these four fields in declaration order, and
 * deserialize reads them the same way. useCount is the last value in the message.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemUseReq: CProtocol
    {
	    public Int64		itemIDX;
	    public Int64		targetID;
	    public Byte		type;
	    public Int16		useCount;
        public PacketItemUseReq() : base(getid()) { }
        public static Int16 getid() { return 3106; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(itemIDX);
            p.Write(targetID);
            p.Write(type);
            p.Write(useCount);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out itemIDX);
            p.Read(out targetID);
            p.Read(out type);
            p.Read(out useCount);
        }
        
        
    }
}
