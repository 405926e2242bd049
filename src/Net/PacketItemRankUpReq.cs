/*
 * Builds the rank-up request: a Type byte, then MainIDX, Code and evoGemIDX. serialize writes the
 * id and those fields in declaration order, and deserialize reads them back the same way. Its
 * layout differs from the over rank-up request only by the leading Type byte and by its id.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemRankUpReq: CProtocol
    {
	    public Byte		Type;
	    public Int64		MainIDX;
	    public Int32		Code;
	    public Int64		evoGemIDX;
        public PacketItemRankUpReq() : base(getid()) { }
        public static Int16 getid() { return 3049; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            p.Write(MainIDX);
            p.Write(Code);
            p.Write(evoGemIDX);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
            p.Read(out MainIDX);
            p.Read(out Code);
            p.Read(out evoGemIDX);
        }
        
        
    }
}
