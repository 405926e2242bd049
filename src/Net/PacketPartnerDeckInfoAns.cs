/*
 * Decodes a deck answer whose byte type decides whether a DeckListInfo follows. With type 0,
 * nothing more is read and deckListInfo is left unchanged; any other value reads exactly one
 * element into a one-item array.
 */
namespace Net
{
    public class PacketPartnerDeckInfoAns : CProtocol
    {
        public byte type;
        public DeckListInfo[] deckListInfo;

        public PacketPartnerDeckInfoAns()
            : base(getid())
        {
        }

        public static short getid()
        {
            return 3115;
        }

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(type);
            // Elements are written with no count before them, and a null array writes only the
            // type byte.
            if (deckListInfo != null)
            foreach (DeckListInfo item in deckListInfo)
            {
                item.serialize(writer);
            }

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out type);
            if (type == 0)
                return;
            deckListInfo = new DeckListInfo[1];
            deckListInfo[0] = new DeckListInfo(reader);
        }
    }
}
