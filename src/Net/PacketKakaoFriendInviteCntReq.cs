/*
 * Request with no payload under id 3926. serialize writes only the protocol id, and deserialize
 * builds a reader but reads nothing, so the id is the whole message.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketKakaoFriendInviteCntReq: CProtocol
    {
        public PacketKakaoFriendInviteCntReq() : base(getid()) { }
        public static Int16 getid() { return 3926; }
          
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
