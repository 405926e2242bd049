/*
 * Returns the over rank-up result, an Int32 ItemCode followed by an Int32 Gold, under id 3100,
 * which its request also uses. Both fields have the same type, so swapping their order on one side
 * alone would still parse but exchange the values.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemOverRankUpAns: CProtocol
    {
	    public Int32		ItemCode;
	    public Int32		Gold;
        public PacketItemOverRankUpAns() : base(getid()) { }
        public static Int16 getid() { return 3100; }
          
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
