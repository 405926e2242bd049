/*
 * Builds the over-enchant request under id 3099. serialize writes the id, then CharacterIDX and
 * the two Int64 indexes MainItemIDX and InchentItemIDX, and deserialize reads those three back in
 * the same order. The two indexes share a type, so only matching line order keeps them apart.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemOverInchantReq: CProtocol
    {
	    public Int32		CharacterIDX;
	    public Byte		Type;
	    public Int64		MainItemIDX;
	    public Int64		InchentItemIDX;
        public PacketItemOverInchantReq() : base(getid()) { }
        public static Int16 getid() { return 3099; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(CharacterIDX);
            p.Write(MainItemIDX);
            p.Write(InchentItemIDX);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out CharacterIDX);
            p.Read(out MainItemIDX);
            p.Read(out InchentItemIDX);
        }
        
        
    }
}
