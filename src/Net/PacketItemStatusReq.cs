/*
 * Builds the item status request, which carries only CharacterIDX. serialize writes id 3023 and
 * the index, and deserialize reads the index back. PacketItemStatusAns uses the same id.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemStatusReq: CProtocol
    {
	    public Int32		CharacterIDX;
        public PacketItemStatusReq() : base(getid()) { }
        public static Int16 getid() { return 3023; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
        }
        
        
    }
}
