/*
 * Reports an inventory extension as Max (a short) and then Cash (an int), after the protocol id;
 * deserialize reads the two with the same order and widths.
 */
namespace Net
{
    public class PacketExtendInvenAns : CProtocol
    {
		public short Max;
		public int Cash;

        public PacketExtendInvenAns() : base(PacketExtendInvenAns.getid()){}
        public static short getid() { return 3069; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketExtendInvenAns.getid());

            w.Write(Max);

            w.Write(Cash);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Max);

            r.Read(out Cash);
        }
    }
}
