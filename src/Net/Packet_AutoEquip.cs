/*
 * Defines the auto-equip request and its empty answer, both under protocol id 3070. The request
 * carries ten long equipment indices. They are written and read strictly from EQIDX0 through
 * EQIDX9, so both sides see the same slot-to-value mapping.
 */
using UnityEngine;

namespace Net
{
    public class PacketAutoEquipAns : CProtocol
    {
        public static short getid() { return 3070; }

        public PacketAutoEquipAns()
            : base(PacketAutoEquipAns.getid())
        {
        }
        

        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
        }
    }



    public class PacketAutoEquipReq : CProtocol
    {
        public static short getid() { return 3070; }

        /// <summary>
        /// Ten separate fields rather than an array, and every one is always written. The body
        /// therefore always has ten longs, and any field left unset goes out as 0, the default for
        /// a long.
        /// </summary>
        public long EQIDX0;
        public long EQIDX1;
        public long EQIDX2;
        public long EQIDX3;
        public long EQIDX4;
        public long EQIDX5;
        public long EQIDX6;
        public long EQIDX7;
        public long EQIDX8;
        public long EQIDX9;


        public PacketAutoEquipReq()
            : base(PacketAutoEquipReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());

            // This order must match deserialize exactly; swapping two writes would swap the
            // indices on the receiving side.
            writer.Write(EQIDX0);
            writer.Write(EQIDX1);
            writer.Write(EQIDX2);
            writer.Write(EQIDX3);
            writer.Write(EQIDX4);
            writer.Write(EQIDX5);
            writer.Write(EQIDX6);
            writer.Write(EQIDX7);
            writer.Write(EQIDX8);
            writer.Write(EQIDX9);


            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);

            // A buffer shorter than ten longs cannot fill every field; what Read does then is up
            // to PacketReader.
            reader.Read(out EQIDX0);
            reader.Read(out EQIDX1);
            reader.Read(out EQIDX2);
            reader.Read(out EQIDX3);
            reader.Read(out EQIDX4);
            reader.Read(out EQIDX5);
            reader.Read(out EQIDX6);
            reader.Read(out EQIDX7);
            reader.Read(out EQIDX8);
            reader.Read(out EQIDX9);

        }
    }
}
