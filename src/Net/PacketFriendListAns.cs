/*
 * Delivers the friend list as a short count followed by that many FriendList entries, each writing
 * itself to the writer or reading itself from the reader.
 */
using Net;


namespace Net
{
    public class PacketFriendListAns : CProtocol
    {
		public FriendList[] friendList;

        public PacketFriendListAns() : base(PacketFriendListAns.getid()){}
        public static short getid() { return 3033; }

        public override byte[] serialize(out int length)
        {
            PacketWriter w = new PacketWriter();

            w.writeProtocol(PacketFriendListAns.getid());
            w.Write((short)friendList.Length);
            foreach(FriendList __prop in friendList ) { __prop.serialize(w); };

            return w.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader r = new PacketReader(buff);

			short __len;
			r.Read(out __len);
			friendList = new FriendList[__len];
			// A zero count leaves friendList as an empty array rather than null.
			for (int i = 0; i < __len; ++i)
				friendList[i] = new FriendList(r);
        }
    }
}
