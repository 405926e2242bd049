/*
 * Builds a market purchase request from a Type byte and an Int32 ItemCode under id 3113. serialize
 * writes the id, Type and ItemCode, and deserialize reads Type and then ItemCode. The byte must
 * stay ahead of the code in both methods.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketJipsyMarketBuyItemReq: CProtocol
    {
	    public Byte		Type;
	    public Int32		ItemCode;
        public PacketJipsyMarketBuyItemReq() : base(getid()) { }
        public static Int16 getid() { return 3113; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            p.Write(ItemCode);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
            p.Read(out ItemCode);
        }
        
        
    }
}
