/*
 * Request packet with id 3020 that sends two ints, QuestCode then LFriendAIdx, in a fixed order
 * that deserialize reads back.
 */
namespace Net
{
  public class PacketQuestAcceptReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      /// <summary>
      /// Both body fields are ints, so the body after the id is a fixed pair of values.
      /// </summary>
      public int QuestCode;
		public int LFriendAIdx;
      public PacketQuestAcceptReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3020;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.QuestCode);
		  // This write follows QuestCode directly, and both methods must keep that order.
		  w.Write(this.LFriendAIdx);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.QuestCode);
		  r.Read(out this.LFriendAIdx);
      }
      #endregion
    }
}
