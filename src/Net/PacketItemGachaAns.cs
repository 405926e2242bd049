/*
 * Carries a gacha draw result: Rpoint, Cash and Ppoint as Int32, a list of GachaGetItem entries
 * and the bFitstBuy byte. serialize writes the id, the three values, an Int16 count, each entry
 * through its own serialize, and then bFitstBuy. deserialize reads in the same order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemGachaAns: CProtocol
    {
	    public Int32		Rpoint;
	    public Int32		Cash;
	    public Int32		Ppoint;
	    public GachaGetItem[]		items;
	    public Byte		bFitstBuy;
        public PacketItemGachaAns() : base(getid()) { }
        public static Int16 getid() { return 3015; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Rpoint);
            p.Write(Cash);
            p.Write(Ppoint);
            // items must be non-null here. The short cast wraps a length above 32767 (40000
            // becomes -25536) unless the code is compiled as checked.
            p.Write((short)items.Length);
            foreach (var item in items)
            {
                    item.serialize(p);
            }
            
            p.Write(bFitstBuy);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Rpoint);
            p.Read(out Cash);
            p.Read(out Ppoint);
            Int16 itemsLength;
                                  p.Read(out itemsLength);
                                  // The array is sized from the count just read: a count of 3
                                  // gives three entries, each read by the
                                  // GachaGetItem(PacketReader) constructor before bFitstBuy. A
                                  // negative count throws OverflowException here.
                                  items = new GachaGetItem[itemsLength];
                                  for(int i = 0; i < itemsLength; i++)
                                  {
                                    items[i] = new 
                                    GachaGetItem(p)
                                    ;
                                  }
            
            p.Read(out bFitstBuy);
        }
        
        
    }
}
