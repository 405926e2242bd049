/*
 * Carries a market listing: a Type byte, a list of JipsySaleList entries and a RefreshCount byte.
 * serialize writes the id, Type, an Int16 count, each entry through its own serialize, and then
 * RefreshCount. deserialize reads in the same order, building each entry with the
 * JipsySaleList(PacketReader) constructor.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketJipsyMarketListAns: CProtocol
    {
	    public Byte		Type;
	    public JipsySaleList[]		SaleItem;
	    public Byte		RefreshCount;
        public PacketJipsyMarketListAns() : base(getid()) { }
        public static Int16 getid() { return 3102; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            // SaleItem must be non-null here. The short cast wraps a length above 32767 unless the
            // code is compiled as checked.
            p.Write((short)SaleItem.Length);
            foreach (var item in SaleItem)
            {
                    item.serialize(p);
            }
            
            p.Write(RefreshCount);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
            Int16 SaleItemLength;
                                  p.Read(out SaleItemLength);
                                  SaleItem = new JipsySaleList[SaleItemLength];
                                  for(int i = 0; i < SaleItemLength; i++)
                                  {
                                    SaleItem[i] = new 
                                    JipsySaleList(p)
                                    ;
                                  }
            
            // RefreshCount is read only after every entry, so an entry that reads too few or too
            // many values shifts this byte.
            p.Read(out RefreshCount);
        }
        
        
    }
}
