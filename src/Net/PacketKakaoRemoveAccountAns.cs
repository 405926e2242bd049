/*
 * Returns a single Int32 iRet under id 3095, the id its request also uses. serialize writes the id
 * and then iRet, and deserialize reads iRet alone.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketKakaoRemoveAccountAns: CProtocol
    {
	    public Int32		iRet;
        public PacketKakaoRemoveAccountAns() : base(getid()) { }
        public static Int16 getid() { return 3095; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(iRet);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out iRet);
        }
        
        
    }
}
