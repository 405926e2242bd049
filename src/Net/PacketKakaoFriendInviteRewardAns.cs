/*
 * Returns InviteCnt and DailyCnt as two Int32 values under id 3925, the same layout as the reply
 * under id 3926. serialize writes the id and both counters, and deserialize reads them in that
 * order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketKakaoFriendInviteRewardAns: CProtocol
    {
	    public Int32		InviteCnt;
	    public Int32		DailyCnt;
        public PacketKakaoFriendInviteRewardAns() : base(getid()) { }
        public static Int16 getid() { return 3925; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(InviteCnt);
            p.Write(DailyCnt);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out InviteCnt);
            p.Read(out DailyCnt);
        }
        
        
    }
}
