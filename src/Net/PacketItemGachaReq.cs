/*
 * Builds the gacha draw request from a character index and the Type, Opt and ReBuy bytes.
 * serialize writes the protocol id and the four fields in declaration order, and deserialize reads
 * them back in the same order with the same types. The two field lists must change together.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemGachaReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Byte		Type;
	    public Byte		Opt;
	    public Byte		ReBuy;
        public PacketItemGachaReq() : base(getid()) { }
        public static Int16 getid() { return 3015; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(Type);
            p.Write(Opt);
            p.Write(ReBuy);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out Type);
            p.Read(out Opt);
            p.Read(out ReBuy);
        }
        
        
    }
}
