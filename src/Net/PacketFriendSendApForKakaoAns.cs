/*
 * Returns a single iRet result code after the protocol id, and deserialize reads that int back;
 * the id matches PacketFriendSendApForKakaoReq.
 */
namespace Net
{
    public class PacketFriendSendApForKakaoAns : CProtocol
    {
		public int iRet;	                            // 0 성공, -2 친구 요청프로토콜 Q에 꽉차있음 , -3 "친구 수가 초과되었습니다." -4 "이미 친구입니다." -5 "상대방 친구 수가 초과되었습니다."

        public PacketFriendSendApForKakaoAns() : base(PacketFriendSendApForKakaoAns.getid()){}
        public static short getid() { return 3924; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFriendSendApForKakaoAns.getid());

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
