/*
 * Carries registration input under id 1003 as five strings and two byte flags. serialize writes
 * them after the id, and deserialize reads them back in one fixed order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketRegidReq : CProtocol
	{
		//protocol define
		public string	Name;
		public string   Pass;
		public string   Email;
		public Byte		smsflag;
		public Byte		emailflag;
		public string   PhoneNum;
		public string   BicoreCode;
		
		//constructor
		public PacketRegidReq() : base(getid()) { }
		
		//Getter
		public static short getid()	{ return 1003; }
		
		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();
			
			writer.writeProtocol(getid());
			
			// The wire order is Name, Pass, smsflag, emailflag, PhoneNum, BicoreCode, then Email,
			// which is not the order the fields are declared in. deserialize must keep this exact
			// sequence.
			writer.Write(Name);
			writer.Write(Pass);
			writer.Write(smsflag);
			writer.Write(emailflag);
			writer.Write(PhoneNum);
			writer.Write(BicoreCode);
			writer.Write(Email);
			
			return writer.getFlushedBuffer(out length);
		}
		
		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out Name);
			reader.Read(out Pass);
			reader.Read(out smsflag);
			reader.Read(out emailflag);
			reader.Read(out PhoneNum);
			reader.Read(out BicoreCode);
			reader.Read(out Email);
		}
	}
}
