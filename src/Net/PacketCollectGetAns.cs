/*
 * Returns collection data as a raw byte block written after the protocol id.
 */
namespace Net
{
    public class PacketCollectGetAns : CProtocol
    {
		public byte[] Collectbuffer = new byte[400];

        public PacketCollectGetAns() : base(PacketCollectGetAns.getid()){}
        public static short getid() { return 3093; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCollectGetAns.getid());

            w.Write(Collectbuffer);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            // The number of bytes read comes from the current array, which is 400 unless the field
            // was replaced, so the length is never read from buff itself.
            Collectbuffer = r.ReadBytes(Collectbuffer.Length);
        }
    }
}
