/*
 * Sends a craft request as CharacterIDX and CraftCode, both ints, then EquipIDX, all after the
 * protocol id; deserialize reads the three back in that order.
 */
namespace Net
{
    public class PacketCraftReq : CProtocol
    {
		public int CharacterIDX;
		public int CraftCode;
		public long EquipIDX;

        public PacketCraftReq() : base(PacketCraftReq.getid()){}
        public static short getid() { return 3017; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketCraftReq.getid());

            w.Write(CharacterIDX);
            w.Write(CraftCode);
            // EquipIDX is a long; the type of the out argument picks the matching Read overload.
            w.Write(EquipIDX);
            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out CharacterIDX);

            r.Read(out CraftCode);

            r.Read(out EquipIDX);
        }
    }
}
