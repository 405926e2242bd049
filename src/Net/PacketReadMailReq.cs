/*
 * Request packet with id 3038 sending an int MailIDX followed by a one-byte bYes, read back in the
 * same order.
 */
namespace Net
{
  public class PacketReadMailReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int MailIDX;
      public byte bYes;
      public PacketReadMailReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3038;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.MailIDX);
        // bYes is a single byte after the index, so the body is an int and then one byte.
        w.Write(this.bYes);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.MailIDX);
        r.Read(out this.bYes);
      }
      #endregion
    }
}
