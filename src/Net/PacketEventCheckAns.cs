/*
 * Reports event state as the WorldBossChk byte, then a short count, then that many EventList
 * entries; each entry writes and reads its own fields through the shared writer or reader.
 */
using Net;


namespace Net
{
    public class PacketEventCheckAns : CProtocol
    {
		public byte WorldBossChk;	                // 월드보스 이벤트 여부

		public EventList[] eventList;

        public PacketEventCheckAns() : base(PacketEventCheckAns.getid()){}
        public static short getid() { return 3094; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketEventCheckAns.getid());

            w.Write(WorldBossChk);

            // eventList must be set before serialize, since its Length is read here. The count is
            // cast to short, so a list longer than 32767 entries would not round-trip its count.
            w.Write((short)eventList.Length);
            foreach(EventList __prop in eventList ) { __prop.serialize(w); };

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

            r.Read(out WorldBossChk);

            short __count;
            r.Read(out __count);
            eventList = new EventList[__count];
            for (int i = 0; i < __count; i++)
            {
                eventList[i] = new EventList(r);
            }
        }
    }
}
