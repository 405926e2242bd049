/*
 * Answer packet with id 3063 with an empty body; serialize writes just the protocol id and
 * deserialize reads nothing.
 */
namespace Net
{
  public class PacketRaidBossExitAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketRaidBossExitAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        // PacketRaidBossExitReq returns this same id.
        return 3063;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
