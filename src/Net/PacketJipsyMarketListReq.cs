/*
 * Builds the market list request, which carries only a Type byte under id 3102. serialize writes
 * the id and Type, and deserialize reads Type back. PacketJipsyMarketListAns returns the same id.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketJipsyMarketListReq: CProtocol
    {
	    public Byte		Type;
        public PacketJipsyMarketListReq() : base(getid()) { }
        public static Int16 getid() { return 3102; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
        }
        
        
    }
}
