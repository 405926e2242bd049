/*
 * Returns the over-enchant result under id 3099. serialize writes the id, the Int16 MainItemLV and
 * the Int32 gold, and deserialize reads those two values in the same order. Both methods must keep
 * that order and those widths.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemOverInchantAns: CProtocol
    {
	    public Int16		MainItemLV;
	    public Int32		gold;
	    public Int16		AccrueSuccessRate;
        public PacketItemOverInchantAns() : base(getid()) { }
        public static Int16 getid() { return 3099; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(MainItemLV);
            p.Write(gold);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out MainItemLV);
            p.Read(out gold);
        }
        
        
    }
}
