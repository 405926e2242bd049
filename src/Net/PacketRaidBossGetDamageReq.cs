/*
 * Request packet with id 3061, the same id as PacketRaidBossGetDamageAns; it carries no fields, so
 * serialize emits only the id.
 */
namespace Net
{
  public class PacketRaidBossGetDamageReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketRaidBossGetDamageReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3061;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // The body is empty, so nothing is read from the buffer.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
