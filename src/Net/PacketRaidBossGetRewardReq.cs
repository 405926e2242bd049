/*
 * Request packet with id 3062, the same id as PacketRaidBossGetRewardAns; it has no body, so
 * serialize writes only the protocol id.
 */
namespace Net
{
  public class PacketRaidBossGetRewardReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketRaidBossGetRewardReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3062;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // No fields follow the id, so there is nothing to read.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
