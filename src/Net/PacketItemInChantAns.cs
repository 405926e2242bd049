/*
 * Returns the enchant result: the main item's level as Int16, a gold amount as Int32 and an
 * accrued success rate as Int16. serialize writes the id and these three values in that order.
 * deserialize reads them back in the same order and with the same widths.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemInChantAns: CProtocol
    {
	    public Int16		MainItemLV;
	    public Int32		gold;
	    public Int16		AccrueSuccessRate;
        public PacketItemInChantAns() : base(getid()) { }
        public static Int16 getid() { return 3016; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(MainItemLV);
            p.Write(gold);
            p.Write(AccrueSuccessRate);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out MainItemLV);
            p.Read(out gold);
            p.Read(out AccrueSuccessRate);
        }
        
        
    }
}
