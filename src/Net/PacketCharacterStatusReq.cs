/*
 * Asks for one character's stats by sending CharacterIDX after the protocol id; deserialize reads
 * that one int back.
 */
namespace Net
{
    public class PacketCharacterStatusReq : CProtocol
    {
		public int CharacterIDX;		// 캐릭터 고유 번호

        public PacketCharacterStatusReq() : base(PacketCharacterStatusReq.getid()){}
        /// <summary>
        /// Same id as PacketCharacterStatusAns, so the value alone does not tell the request from
        /// the answer.
        /// </summary>
        public static short getid() { return 3022; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCharacterStatusReq.getid());

            w.Write(CharacterIDX);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out CharacterIDX);
        }
    }
}
