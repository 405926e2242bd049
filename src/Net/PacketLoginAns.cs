/*
 * Returns the login result under id 1000: AccountIDX, the Nick string, a ConSeason Int16 and a
 * FirstLogin byte. serialize writes the id and these fields in declaration order, and deserialize
 * reads them back in the same order. Every field after Nick depends on PacketWriter and
 * PacketReader agreeing on how a string is written.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketLoginAns: CProtocol
    {
	    public Int32		AccountIDX;
	    public String		Nick;
	    public Int16		ConSeason;
	    public Byte		FirstLogin;
        public PacketLoginAns() : base(getid()) { }
        public static Int16 getid() { return 1000; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(AccountIDX);
            p.Write(Nick);
            p.Write(ConSeason);
            p.Write(FirstLogin);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out AccountIDX);
            p.Read(out Nick);
            p.Read(out ConSeason);
            p.Read(out FirstLogin);
        }
        
        
    }
}
