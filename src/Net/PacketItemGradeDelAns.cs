/*
 * Returns a Gold value for the grade deletion exchange under id 3072, which its request class also
 * uses. serialize writes the id and Gold, and deserialize reads Gold alone.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemGradeDelAns: CProtocol
    {
	    public Int32		Gold;
        public PacketItemGradeDelAns() : base(getid()) { }
        public static Int16 getid() { return 3072; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Gold);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Gold);
        }
        
        
    }
}
