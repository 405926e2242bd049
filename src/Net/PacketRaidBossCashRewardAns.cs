/*
 * Answer packet with id 3075 holding two ints, ItemCode then CurCash, with no lists or optional
 * parts.
 */
namespace Net
{
  public class PacketRaidBossCashRewardAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int ItemCode;
      public int CurCash;
      public PacketRaidBossCashRewardAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3075;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // The write order must match the read order in deserialize, because swapping them would
        // swap the two values when they are received.
        w.Write(this.ItemCode);
        w.Write(this.CurCash);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.ItemCode);
        r.Read(out this.CurCash);
      }
      #endregion
    }
}
