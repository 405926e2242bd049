/*
 * Request packet with id 3047, the same id as PacketQuestGetPeerListAns; it has no body, so only
 * the protocol id is written.
 */
namespace Net
{
  public class PacketQuestGetPeerListReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public PacketQuestGetPeerListReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3047;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        // With no fields after the id, nothing is read.
        PacketReader r = new PacketReader(buff);	
      }
      #endregion
    }
}
