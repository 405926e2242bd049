/*
 * Delivers season data as a short count followed by that many SeasonInfo entries, each serialized
 * to or built from the shared writer or reader in sequence.
 */
using Net;


namespace Net
{
    public class PacketGetSeasonListAns : CProtocol
    {
		public SeasonInfo[] seasonInfo;

        public PacketGetSeasonListAns() : base(PacketGetSeasonListAns.getid()){}
        public static short getid() { return 3105; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketGetSeasonListAns.getid());
            // seasonInfo must be set before serialize. Its Length is written as a short so the
            // reader can allocate the array before reading entries.
            w.Write((short)seasonInfo.Length);
            foreach(SeasonInfo __prop in seasonInfo ) { __prop.serialize(w); };

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

			short __len;
			r.Read(out __len);
			seasonInfo = new SeasonInfo[__len];
			for (int i = 0; i < __len; ++i)
				seasonInfo[i] = new SeasonInfo(r);
        }
    }
}
