/*
 * Carries the outcome of using an item: three Int32 values ret1, ret2 and ret3, the item index,
 * the target index and a targetType byte. serialize writes the id from getid and the six fields in
 * declaration order. deserialize reads them back in that same order and with the same widths.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemUseAns: CProtocol
    {
	    public Int32		ret1;
	    public Int32		ret2;
	    public Int32		ret3;
	    public Int64		itemIDX;
	    public Int64		targetIDX;
	    public Byte		targetType;
        public PacketItemUseAns() { }
        public static Int16 getid() { return 3106; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(ret1);
            p.Write(ret2);
            p.Write(ret3);
            p.Write(itemIDX);
            p.Write(targetIDX);
            p.Write(targetType);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out ret1);
            p.Read(out ret2);
            p.Read(out ret3);
            p.Read(out itemIDX);
            p.Read(out targetIDX);
            p.Read(out targetType);
        }
        
        
    }
}
