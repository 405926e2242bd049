/*
 * Equip reply with no payload. serialize writes only the protocol id 3011, which the equip request
 * and both item move classes also return, and deserialize builds a reader but reads nothing.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemEQUIPAns: CProtocol
    {
        public PacketItemEQUIPAns() : base(getid()) { }
        public static Int16 getid() { return 3011; }
          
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
