/*
 * Delivers pending friend requests as a short count followed by that many FriendsReqList entries,
 * each serialized or built through the shared writer or reader.
 */
using Net;


namespace Net
{
    public class PacketFreindsREQListAns : CProtocol
    {
		public FriendsReqList[] friendreqlist;

        public PacketFreindsREQListAns() : base(PacketFreindsREQListAns.getid()){}
        public static short getid() { return 3921; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFreindsREQListAns.getid());
            // friendreqlist must not be null here. The count is written as a short ahead of the
            // entries so the reader can size its array before reading them.
            w.Write((short)friendreqlist.Length);
            foreach(FriendsReqList __prop in friendreqlist ) { __prop.serialize(w); };

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

			short __len;
			r.Read(out __len);
			friendreqlist = new FriendsReqList[__len];
			for (int i = 0; i < __len; ++i)
				friendreqlist[i] = new FriendsReqList(r);
        }
    }
}
