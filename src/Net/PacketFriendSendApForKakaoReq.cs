/*
 * Sends TargetUserID and then MyNickname as two strings after the protocol id. deserialize reads
 * them in that order, so swapping them on one side swaps the two values.
 */
namespace Net
{
    public class PacketFriendSendApForKakaoReq : CProtocol
    {
		public string TargetUserID;
		public string MyNickname; 				            // 자기 닉네임

        public PacketFriendSendApForKakaoReq() : base(PacketFriendSendApForKakaoReq.getid()){}
        public static short getid() { return 3924; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFriendSendApForKakaoReq.getid());

            w.Write(TargetUserID);

            w.Write(MyNickname);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out TargetUserID);

            r.Read(out MyNickname);
        }
    }
}
