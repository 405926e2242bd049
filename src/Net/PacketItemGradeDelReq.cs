/*
 * Builds a grade deletion request made only of four bytes: Type, Grade, DelType and JobType, none
 * of them a character index. serialize writes the protocol id and then these bytes in declaration
 * order, and deserialize reads them back in the same order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketItemGradeDelReq: CProtocol
    {
	    public Byte		Type;
	    public Byte		Grade;
	    public Byte		DelType;
	    public Byte		JobType;
        public PacketItemGradeDelReq() : base(getid()) { }
        public static Int16 getid() { return 3072; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Type);
            p.Write(Grade);
            p.Write(DelType);
            p.Write(JobType);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Type);
            p.Read(out Grade);
            p.Read(out DelType);
            p.Read(out JobType);
        }
        
        
    }
}
