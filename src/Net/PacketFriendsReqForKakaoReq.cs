/*
 * Sends a friend request for UserID, one string after the protocol id, which deserialize reads
 * back into UserID.
 */
namespace Net
{
    public class PacketFriendsReqForKakaoReq : CProtocol
    {
		public string UserID;

        public PacketFriendsReqForKakaoReq() : base(PacketFriendsReqForKakaoReq.getid()){}
        public static short getid() { return 3923; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFriendsReqForKakaoReq.getid());

            w.Write(UserID);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out UserID);
        }
    }
}
