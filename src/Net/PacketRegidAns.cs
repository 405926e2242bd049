/*
 * Carries the answer for id 1003 as an int AccountIDX followed by an Int16 ConSeason. serialize
 * writes the id and then both fields, and deserialize reads them back in the same order, so the
 * two sides must agree on that order and on each field's type.
 */
using UnityEngine;
using System;

namespace Net
{
    public class PacketRegidAns : CProtocol
    {
        //protocol define
        public int AccountIDX;
		public Int16 ConSeason;

        //constructor
        public PacketRegidAns() : base(getid()) { }

        //Getter
        public static short getid() { return 1003; }

        //writer
        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();

            writer.writeProtocol(getid());

            writer.Write(AccountIDX);
			writer.Write(ConSeason);

            return writer.getFlushedBuffer(out length);
        }

        //reader
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out AccountIDX);
			reader.Read(out ConSeason);
        }
    }
}
