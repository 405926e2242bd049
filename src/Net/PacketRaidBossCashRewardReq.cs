/*
 * Request packet with id 3075, the same id as PacketRaidBossCashRewardAns; the body is empty, so
 * only the protocol id is written.
 */
namespace Net
{
  public class PacketRaidBossCashRewardReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketRaidBossCashRewardReq() : base(getid())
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
