/*
 * Request with no payload under id 3095. serialize writes only the protocol id, and deserialize
 * makes a reader and reads nothing, so the message is the id alone.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketKakaoRemoveAccountReq: CProtocol
    {
        public PacketKakaoRemoveAccountReq() : base(getid()) { }
        public static Int16 getid() { return 3095; }
          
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
