/*
 * Carries a single Type byte back under the same protocol id as the inventory list request.
 * serialize writes the id and then Type, and deserialize reads Type back from the reader.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketInventoryItemListAns: CProtocol
    {
	    public Byte		Type;
        public PacketInventoryItemListAns() : base(getid()) { }
        public static Int16 getid() { return 3010; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
        }
        
        
    }
}
