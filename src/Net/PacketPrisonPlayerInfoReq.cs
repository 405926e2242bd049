/*
 * Request packet with id 3112, the same id as PacketPrisonPlayerInfoAns; serialize writes only the
 * protocol id because the packet has no fields.
 */
namespace Net
{
  public class PacketPrisonPlayerInfoReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketPrisonPlayerInfoReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3112;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // There is no body to parse, so no Read calls follow.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
