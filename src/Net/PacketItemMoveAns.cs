/*
 * Item move reply with no payload. serialize writes only the protocol id from getid, and
 * deserialize creates a reader over the buffer without reading any field.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemMoveAns: CProtocol
    {
        public PacketItemMoveAns() { }
        public static Int16 getid() { return 3011; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
        }
        
        
    }
}
