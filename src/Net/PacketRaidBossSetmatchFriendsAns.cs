/*
 * Answer packet with id 3358, the same id as PacketRaidBossSetmatchFriendsReq; it carries no body,
 * so serialize emits only the id.
 */
namespace Net
{
  public class PacketRaidBossSetmatchFriendsAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketRaidBossSetmatchFriendsAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3358;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // There are no fields to read after the id.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
