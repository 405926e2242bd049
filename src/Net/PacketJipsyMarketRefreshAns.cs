/*
 * Returns the result of a market refresh under id 3103: a Type byte and the Int32 RemainCubic.
 * serialize writes the id, Type and RemainCubic, and deserialize reads them in the same order and
 * with the same widths.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketJipsyMarketRefreshAns: CProtocol
    {
	    public Byte		Type;
	    public Int32		RemainCubic;
        public PacketJipsyMarketRefreshAns() : base(getid()) { }
        public static Int16 getid() { return 3103; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            p.Write(RemainCubic);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
            p.Read(out RemainCubic);
        }
        
        
    }
}
