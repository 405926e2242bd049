/*
 * Request carrying one int, CharacterIDX. serialize writes id 3032, which the tutorial clear
 * packets also return from getid, and then the index; deserialize reads only the index back.
 */
using UnityEngine;

namespace Net
{
    public class PacketTutorialNextStepReq : CProtocol
    {
        //protocol define
        public int CharacterIDX;

        //constructor
        public PacketTutorialNextStepReq() : base(getid()) { }

        //Getter
        public static short getid() { return 3032; }

        //writer
        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();

            writer.writeProtocol(getid());

            writer.Write(CharacterIDX);
            return writer.getFlushedBuffer(out length);
        }

        //reader
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);
        }
    }
}
