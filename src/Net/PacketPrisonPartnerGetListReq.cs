/*
 * Request packet with id 3109, the same id as PacketPrisonPartnerGetListAns; it sends only the
 * protocol id and no body.
 */
namespace Net
{
  public class PacketPrisonPartnerGetListReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketPrisonPartnerGetListReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3109;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // The request has no body fields, so nothing is read after the reader is created.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
