/*
 * Carries ServerInfo entries plus a chat IP and port under protocol id 1001. The entries travel as
 * a short count followed by each entry's fields, and deserialize reads them back one ServerInfo at
 * a time.
 */
namespace Net
{
    public class PacketWorldListAns : CProtocol
    {
        public ServerInfo[]         serverInfo;
        public string               ChatIP;
        public short                ChatPort;
        public PacketWorldListAns()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 1001;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            // serverInfo must not be null here, and its length must fit in a short for the count
            // to match the entries that follow.
            writer.Write((short)serverInfo.Length);
            foreach (ServerInfo temp in serverInfo)
                temp.serialize(writer);
            writer.Write(ChatIP);
            writer.Write(ChatPort);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            short        Num;
            reader.Read(out Num);
            serverInfo = new ServerInfo[Num];
            for (int i = 0; i < Num; ++i)
                serverInfo[i] = new ServerInfo(reader);
            reader.Read(out ChatIP);
            reader.Read(out ChatPort);
        }
    }
}
