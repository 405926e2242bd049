namespace Net
{
    /// <summary>
    /// Acknowledges PacketCraftReq under id 3017, with the account's gold after the craft.
    /// </summary>
    public class PacketCraftAns : CProtocol
    {
        public int Gold;

        public PacketCraftAns() : base(PacketCraftAns.getid()){}
        public static short getid() { return 3017; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCraftAns.getid());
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
