/*
 * Requests deck info by sending one byte, DeckType, after id 3115, the same id
 * PacketPartnerDeckInfoAns returns. The class sits outside the Net namespace and imports it for
 * CProtocol and the packet reader and writer.
 */
using Net;

public class PacketPartnerDeckInforeq : CProtocol
{
    public byte DeckType;

    public PacketPartnerDeckInforeq()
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
        writer.Write(DeckType);
        return writer.getFlushedBuffer(out length);
    }

    public override void deserialize(byte[] buff)
    {
        PacketReader reader = new PacketReader(buff);
        reader.Read(out DeckType);
    }
}
