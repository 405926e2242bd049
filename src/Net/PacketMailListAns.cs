/*
 * Returns the mail list as an array of MailList entries under id 3037, with no other field.
 * serialize writes the id, an Int16 count and then each entry through its own serialize.
 * deserialize reads the count and builds that many entries with the MailList(PacketReader)
 * constructor, each consuming its own fields in turn.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketMailListAns: CProtocol
    {
	    public MailList[]		mailList;
        public PacketMailListAns() : base(getid()) { }
        public static Int16 getid() { return 3037; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            // mailList must be non-null here. An empty array is sent as a count of 0 with nothing
            // after it, and a length above 32767 wraps in the short cast unless the code is
            // compiled as checked.
            p.Write((short)mailList.Length);
            foreach (var item in mailList)
            {
                    item.serialize(p);
            }
            
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            Int16 mailListLength;
                                  p.Read(out mailListLength);
                                  mailList = new MailList[mailListLength];
                                  for(int i = 0; i < mailListLength; i++)
                                  {
                                    mailList[i] = new 
                                    MailList(p)
                                    ;
                                  }
            
        }
        
        
    }
}
