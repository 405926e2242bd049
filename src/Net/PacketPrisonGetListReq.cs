/*
 * Request packet with id 3108, the same id as PacketPrisonGetListAns; it has no body fields, so
 * serialize writes only the id.
 */
namespace Net
{
  public class PacketPrisonGetListReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketPrisonGetListReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3108;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // No fields follow the id, so nothing is read from the buffer.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
