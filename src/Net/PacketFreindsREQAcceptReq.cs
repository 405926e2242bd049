/*
 * Accepts or refuses a friend request: serialize writes FIDX as an int and then Accept as a byte
 * after the protocol id, and deserialize reads both in that order.
 */
namespace Net
{
    public class PacketFreindsREQAcceptReq : CProtocol
    {
		public int FIDX;			                        	// 상대방 친구요청 고유번호
		public byte Accept;		                             	// 승낙 : 1, 거절:0

        public PacketFreindsREQAcceptReq() : base(PacketFreindsREQAcceptReq.getid()){}
        public static short getid() { return 3922; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFreindsREQAcceptReq.getid());

            w.Write(FIDX);

            w.Write(Accept);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out FIDX);

            r.Read(out Accept);
        }
    }
}
