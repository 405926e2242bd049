/*
 * Holds the Gold value for an item removal under id 3014, which the removal request also uses.
 * serialize writes the id and then Gold, and deserialize reads only Gold.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketInventoryItemRemoveAns: CProtocol
    {
	    public Int32		Gold;
        public PacketInventoryItemRemoveAns() : base(getid()) { }
        public static Int16 getid() { return 3014; }
          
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
