/*
 * Request packet with id 3359 whose body is the single int BossCode, written after the id and read
 * back by deserialize.
 */
namespace Net
{
  public class PacketRaidBossMatchInfoFriendsReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int BossCode;
      public PacketRaidBossMatchInfoFriendsReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3359;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // BossCode is the whole body, and PacketRaidBossMatchInfoFriendsAns returns this same id.
        w.Write(this.BossCode);

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        // Reads the one int that serialize wrote.
        r.Read(out this.BossCode);

      }
      #endregion
    }
}
