/*
 * Builds the market refresh request from a Type byte and an Int32 CostCubic under id 3103.
 * serialize writes the id and then both fields in declaration order, and deserialize reads them
 * back in that order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketJipsyMarketRefreshReq: CProtocol
    {
	    public Byte		Type;
	    public Int32		CostCubic;
        public PacketJipsyMarketRefreshReq() : base(getid()) { }
        public static Int16 getid() { return 3103; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            p.Write(CostCubic);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
            p.Read(out CostCubic);
        }
        
        
    }
}
