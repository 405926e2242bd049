/*
 * Answer for id 3032 with account level and experience, character level and experience, Gold,
 * Cubic and a byte ServerKnowStep. serialize writes the id and then these seven fields, and
 * deserialize reads them back in the same order.
 */
using UnityEngine;
using System;

namespace Net
{
    public class PacketTutorialClearAns : CProtocol
    {
        //protocol define
        public Int16    AccLV;
        public int		AccExp;
        public Int16	CharLV;
        public int		CharExp;
        public int		Gold;
        public int		Cubic;
        
        public Byte     ServerKnowStep;

        //constructor
        public PacketTutorialClearAns() : base(getid()) { }

        //Getter
        public static short getid() { return 3032; }

        //writer
        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();

            writer.writeProtocol(getid());

            // Levels go out as Int16, while experience, Gold and Cubic go out as int. Each field's
            // type picks the overload, so the types must match on both sides.
            writer.Write(AccLV);
            writer.Write(AccExp);
            writer.Write(CharLV);
            writer.Write(CharExp);
            writer.Write(Gold);
            writer.Write(Cubic);

            writer.Write(ServerKnowStep);

            return writer.getFlushedBuffer(out length);
        }

        //reader
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out AccLV);
            reader.Read(out AccExp);
            reader.Read(out CharLV);
            reader.Read(out CharExp);
            reader.Read(out Gold);
            reader.Read(out Cubic);

            reader.Read(out ServerKnowStep);
        }
    }
}
