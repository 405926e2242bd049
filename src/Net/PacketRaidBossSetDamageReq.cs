/*
 * Request packet with id 3060 that sends a byte bLive followed by an int Damage, in the same order
 * deserialize reads them.
 */
namespace Net
{
  public class PacketRaidBossSetDamageReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public byte bLive;
      public int  Damage;


      public PacketRaidBossSetDamageReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3060;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // The byte goes first, and reordering these writes would misalign deserialize, which
        // expects bLive before Damage.
        w.Write(this.bLive);
        w.Write(this.Damage);

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out bLive);
        r.Read(out Damage);
      }
      #endregion
    }
}
