/*
 * Carries an Int16 LV, an int Exp and an int Gold. serialize writes getid's 3032, the same id the
 * tutorial clear packets use, then these three fields, and deserialize reads them back in the same
 * order.
 */
using UnityEngine;
using System;

namespace Net
{
    public class PacketTutorialNextStepAns : CProtocol
    {
        //protocol define
        public Int16 LV;
        public int Exp;

        public int Gold;

        //constructor
        public PacketTutorialNextStepAns() { }

        //Getter
        public static short getid() { return 3032; }

        //writer
        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();

            writer.writeProtocol(getid());

            writer.Write(LV);
            writer.Write(Exp);
            writer.Write(Gold);
            return writer.getFlushedBuffer(out length);
        }

        //reader
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out LV);
            reader.Read(out Exp);
            reader.Read(out Gold);
        }
    }
}
