/*
 * Returns the rank-up result under id 3049. serialize writes ItemCode and then Gold, both Int32,
 * and deserialize reads them in that order. Because they share a type, a swap on one side alone
 * would still parse but exchange the two values.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemRankUpAns: CProtocol
    {
	    public Int32		ItemCode;
	    public Int32		Gold;
        public PacketItemRankUpAns() : base(getid()) { }
        public static Int16 getid() { return 3049; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(ItemCode);
            p.Write(Gold);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out ItemCode);
            p.Read(out Gold);
        }
        
        
    }
}
