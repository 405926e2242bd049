/*
 * Answer packet with id 3107 holding two ints, Cubic then RefreshFlag, which are written and read
 * in that same fixed order.
 */
namespace Net
{
  public class PacketPrisonRefreshAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int Cubic;
      /// <summary>
      /// Sent here as an int, while PacketPrisonGetListAns sends its RefreshFlag as a byte, so the
      /// two fields differ in wire width.
      /// </summary>
      public int RefreshFlag;
      public PacketPrisonRefreshAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3107;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.Cubic);
        w.Write(this.RefreshFlag);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.Cubic);
    r.Read(out this.RefreshFlag);
      }
      #endregion
    }
}
