/*
 * Sends the login request under protocol id 3001, the id PacketWorldLoginAns also uses. The body
 * is an int account index, a byte, five strings and a final byte, and deserialize reads them back
 * in exactly that order. A field added on one side therefore has to be added at the same position
 * on the other.
 */
using System;

namespace Net
{
    public class PacketWorldLoginReq : CProtocol
    {
        public int                  AccountIDX;
        public byte                 BReConnect;
        public string               Version;
        public string               BicoreCode;
        public string               Plaform;
        public string               UserID;
        public string               Country;
        public byte                 BattleReConnect;
        public PacketWorldLoginReq()
        : base(getid())
        {
        }
        public static short getid()
        {
            return 3001;
        }
        public override byte[] serialize(out int length)
        {
            PacketWriter        writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(AccountIDX);
            // The two byte flags sit at either end of the five strings, with BReConnect before
            // them and BattleReConnect after.
            writer.Write(BReConnect);
            writer.Write(Version);
            writer.Write(BicoreCode);
            writer.Write(Plaform);
            writer.Write(UserID);
            writer.Write(Country);
            writer.Write(BattleReConnect);
            return writer.getFlushedBuffer(out length);
        }
        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out AccountIDX);
            reader.Read(out BReConnect);
            reader.Read(out Version);
            reader.Read(out BicoreCode);
            reader.Read(out Plaform);
            reader.Read(out UserID);
            reader.Read(out Country);
            reader.Read(out BattleReConnect);
        }
    }
}
