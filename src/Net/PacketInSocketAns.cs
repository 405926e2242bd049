/*
 * Returns the Gold balance as one int after the protocol id, and deserialize reads that int back.
 */
namespace Net
{
    public class PacketInSocketAns : CProtocol
    {
		public int Gold;   // 잔액

        public PacketInSocketAns() : base(PacketInSocketAns.getid()){}
        public static short getid() { return 3018; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketInSocketAns.getid());

            w.Write(Gold);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Gold);

        }
    }
}
