/*
 * Sends a collection update as the Type byte followed by the raw Collectbuffer block, both after
 * the protocol id.
 */
using System;


namespace Net
{
    public class PacketCollectSetReq : CProtocol
    {
		public byte Type;
		public byte[] Collectbuffer = new byte[400];

        public PacketCollectSetReq() : base(PacketCollectSetReq.getid()){}
        public static short getid() { return 3092; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCollectSetReq.getid());

            w.Write(Type);
            w.Write(Collectbuffer);

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out Type);

            // Reads as many bytes as the current array holds, 400 by default, and replaces the
            // array with the result.
            Collectbuffer = r.ReadBytes(Collectbuffer.Length);
        }
    }
}
