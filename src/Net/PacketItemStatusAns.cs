/*
 * Carries Atk, Def and HP as Int32 values, followed by a list of EQItemStatus entries. serialize
 * writes the id, the three stats, an Int16 count, and then each entry through its own serialize.
 * deserialize reads the stats and the count, then builds each entry with the
 * EQItemStatus(PacketReader) constructor, which has to consume exactly what that entry's serialize
 * wrote.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemStatusAns: CProtocol
    {
	    public Int32		Atk;
	    public Int32		Def;
	    public Int32		HP;
	    public EQItemStatus[]		ItemOption;
        public PacketItemStatusAns() : base(getid()) { }
        public static Int16 getid() { return 3023; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Atk);
            p.Write(Def);
            p.Write(HP);
            // ItemOption must be non-null here. The short cast wraps a count above 32767 unless
            // the code is compiled as checked.
            p.Write((short)ItemOption.Length);
            foreach (var item in ItemOption)
            {
                    item.serialize(p);
            }
            
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Atk);
            p.Read(out Def);
            p.Read(out HP);
            Int16 ItemOptionLength;
                                  p.Read(out ItemOptionLength);
                                  // A negative count read from the buffer makes this array
                                  // creation throw OverflowException, and a count of 0 leaves an
                                  // empty array.
                                  ItemOption = new EQItemStatus[ItemOptionLength];
                                  for(int i = 0; i < ItemOptionLength; i++)
                                  {
                                    ItemOption[i] = new 
                                    EQItemStatus(p)
                                    ;
                                  }
            
        }
        
        
    }
}
