/*
 * Sends a friend request by NickName, one string written after the protocol id and read back by
 * deserialize; the string's byte form is left to PacketWriter and PacketReader.
 */
namespace Net
{
    public class PacketFreindsREQReq : CProtocol
    {
		public string NickName;			    		// 닉네임

        public PacketFreindsREQReq() : base(PacketFreindsREQReq.getid()){}
        public static short getid() { return 3920; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFreindsREQReq.getid());

            w.Write(NickName);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out NickName);
        }
    }
}
