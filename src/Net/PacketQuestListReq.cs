/*
 * Request packet with id 3019 whose only body field is the int type, written after the id and read
 * back by deserialize.
 */
namespace Net
{
  public class PacketQuestListReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int type;
      public PacketQuestListReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3019;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // type is the whole body, so the packet is the id plus one int.
        w.Write(this.type);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.type);
      }
      #endregion
    }
}
