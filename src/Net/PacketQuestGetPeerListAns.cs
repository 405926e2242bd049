/*
 * Answer packet with id 3047 carrying two consecutive short-prefixed lists: QuestPeerFriendList
 * entries, then QuestPeerUserList entries. Each entry serializes itself into the shared writer and
 * is rebuilt from the shared reader, so the second count is read only after the whole first list.
 */
namespace Net
{
  public class PacketQuestGetPeerListAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public QuestPeerFriendList[] friend;
      public QuestPeerUserList[] otherUser;
      public PacketQuestGetPeerListAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3047;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // Both arrays must be non-null, and each count is a short, which caps a list at 32767
        // entries.
        w.Write((short)this.friend.Length);
          foreach(QuestPeerFriendList i in this.friend)
          {
              i.serialize(w);
          }
        w.Write((short)this.otherUser.Length);
          foreach(QuestPeerUserList i in this.otherUser)
          {
              i.serialize(w);
          }
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        short count;
           r.Read(out count);
           // A zero count gives an empty friend array and skips the loop.
           this.friend =  new QuestPeerFriendList[count];
           for (int i = 0; i < count; ++i)
           {
               this.friend[i] = new QuestPeerFriendList(r);
           }
         
        // A separate variable keeps the second list's length apart from the first.
        short count1;
           r.Read(out count1);
           this.otherUser =  new QuestPeerUserList[count1];
           for (int i = 0; i < count1; ++i)
           {
               this.otherUser[i] = new QuestPeerUserList(r);
           }
      }
      #endregion
    }
}
