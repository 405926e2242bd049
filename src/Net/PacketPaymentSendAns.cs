/*
 * Answer packet with id 3900 that carries no body fields: serialize writes only the protocol id,
 * and deserialize has nothing to read from the buffer.
 */
namespace Net
{
  public class PacketPaymentSendAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketPaymentSendAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        // PacketPaymentSendReq returns the same id, so both directions use 3900.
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
