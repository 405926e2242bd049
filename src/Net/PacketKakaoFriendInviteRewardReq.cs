/*
 * Request with no payload under id 3925. serialize writes the protocol id only, and deserialize
 * creates a reader over the buffer without reading from it.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketKakaoFriendInviteRewardReq: CProtocol
    {
        public PacketKakaoFriendInviteRewardReq() : base(getid()) { }
        public static Int16 getid() { return 3925; }
          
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
