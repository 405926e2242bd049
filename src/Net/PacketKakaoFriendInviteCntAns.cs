/*
 * Returns two Int32 counters, InviteCnt and DailyCnt, under id 3926. serialize writes the id and
 * then both counters, and deserialize reads them in that order. Because they share a type, a swap
 * on one side alone would still parse but exchange the two counts.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketKakaoFriendInviteCntAns: CProtocol
    {
	    public Int32		InviteCnt;
	    public Int32		DailyCnt;
        public PacketKakaoFriendInviteCntAns() : base(getid()) { }
        public static Int16 getid() { return 3926; }
          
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
