/*
 * Requests an inventory extension by one ExtendType byte after the protocol id, which deserialize
 * reads back; the id matches PacketExtendInvenAns.
 */
namespace Net
{
    public class PacketExtendInvenReq : CProtocol
    {
		public byte ExtendType;

        public PacketExtendInvenReq() : base(PacketExtendInvenReq.getid()){}
        public static short getid() { return 3069; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketExtendInvenReq.getid());

            w.Write(ExtendType);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out ExtendType);
        }
    }
}
