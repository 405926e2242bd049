/*
 * Request packet with id 3900 whose body is empty, so serialize writes only the id and deserialize
 * reads no fields.
 */
namespace Net
{
  public class PacketPaymentSendReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      /// <summary>
      /// Passes the static id to CProtocol, so the instance is tagged without any field set-up.
      /// </summary>
      public PacketPaymentSendReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3900;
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
