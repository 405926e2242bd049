/*
 * Empty reply under id 3000, the id PacketLiveReq also uses. serialize writes the protocol id
 * only, and deserialize reads nothing from its reader.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketLiveAns: CProtocol
    {
        public PacketLiveAns() : base(getid()) { }
        public static Int16 getid() { return 3000; }
          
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
