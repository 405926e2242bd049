/*
 * Empty request under id 3000. serialize writes only the protocol id, and deserialize builds a
 * reader over the buffer without reading any field.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketLiveReq: CProtocol
    {
        public PacketLiveReq() : base(getid()) { }
        public static Int16 getid() { return 3000; }
          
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
