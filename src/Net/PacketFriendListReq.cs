/*
 * Asks for the friend list with only the protocol id, which PacketFriendListAns also uses;
 * deserialize reads nothing.
 */
namespace Net
{
    public class PacketFriendListReq : CProtocol
    {
        public PacketFriendListReq() : base(PacketFriendListReq.getid()){}
        public static short getid() { return 3033; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFriendListReq.getid());

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

        }
    }
}
