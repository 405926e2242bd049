/*
 * Returns a friend request result as one iRet int after the protocol id, read back by deserialize;
 * the id matches PacketFriendsReqForKakaoReq.
 */
namespace Net
{
    public class PacketFriendsReqForKakaoAns : CProtocol
    {
		public int iRet;	                            // 0 성공, -1 실패,  -2 친구 요청프로토콜 Q에 꽉차있음

        public PacketFriendsReqForKakaoAns() : base(PacketFriendsReqForKakaoAns.getid()){}
        public static short getid() { return 3923; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFriendsReqForKakaoAns.getid());

            w.Write(iRet);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out iRet);
        }
    }
}
