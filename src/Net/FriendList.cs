namespace Net
{
	/// <summary>Game friend (3033): an OtherUserList with the point-gift state after it.</summary>
	public class FriendList : OtherUserList
	{
		public int SendRPTime;	// seconds until a point can be sent again
		public int bRecvRPoint;	// 1: a point from this friend waits
		public int LastDate;	// hours since the last login
		public FriendList()
		{
		}
		public FriendList(PacketReader r)
			: base(r)
		{
			r.Read(out SendRPTime);
			r.Read(out bRecvRPoint);
			r.Read(out LastDate);
		}
		public new void serialize(PacketWriter w)
		{
			base.serialize(w);
			w.Write(SendRPTime);
			w.Write(bRecvRPoint);
			w.Write(LastDate);
		}
	}
}
