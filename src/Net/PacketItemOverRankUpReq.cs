/*
 * Builds the over rank-up request from MainIDX, Code and evoGemIDX, with no character index.
 * serialize writes the id and those three fields in declaration order (an Int64, an Int32 and an
 * Int64). deserialize reads them back in the same order and widths.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemOverRankUpReq: CProtocol
    {
	    public Int64		MainIDX;
	    public Int32		Code;
	    public Int64		evoGemIDX;
        public PacketItemOverRankUpReq() : base(getid()) { }
        public static Int16 getid() { return 3100; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(MainIDX);
            p.Write(Code);
            p.Write(evoGemIDX);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out MainIDX);
            p.Read(out Code);
            p.Read(out evoGemIDX);
        }
        
        
    }
}
