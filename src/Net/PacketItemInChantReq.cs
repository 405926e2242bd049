/*
 * Builds the enchant request: a character index, a Type byte and two Int64 item indexes,
 * MainItemIDX and InchentItemIDX. serialize writes the protocol id and then the four fields in
 * declaration order, and deserialize reads them in that order. The two Int64 indexes share a type,
 * so only their order tells them apart.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemInChantReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Byte		Type;
	    public Int64		MainItemIDX;
	    public Int64		InchentItemIDX;
        public PacketItemInChantReq() : base(getid()) { }
        public static Int16 getid() { return 3016; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(Type);
            p.Write(MainItemIDX);
            p.Write(InchentItemIDX);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out Type);
            p.Read(out MainItemIDX);
            p.Read(out InchentItemIDX);
        }
        
        
    }
}
