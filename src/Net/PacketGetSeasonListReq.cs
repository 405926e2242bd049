/*
 * Asks for the season list with just the protocol id, shared with PacketGetSeasonListAns;
 * deserialize reads nothing.
 */
namespace Net
{
    public class PacketGetSeasonListReq : CProtocol
    {
        public PacketGetSeasonListReq() : base(PacketGetSeasonListReq.getid()){}
        public static short getid() { return 3105; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketGetSeasonListReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
