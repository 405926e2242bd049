/*
 * Answer packet with id 3038 carrying six ints, Type, AttachValue, Gold, Cash, Ppoint and RPoint,
 * which are written and read in that fixed order.
 */
namespace Net
{
  public class PacketReadMailAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int Type;
      public int AttachValue;
      public int Gold;
      public int Cash;
      public int Ppoint;
      public int RPoint;

      public PacketReadMailAns() : base(getid())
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
        // Every field is an int, so the body is six values of the same width, and reordering them
        // would silently swap values rather than fail.
        w.Write(this.Type);
        w.Write(this.AttachValue);
        w.Write(this.Gold);
        w.Write(this.Cash);
        w.Write(this.Ppoint);
        w.Write(this.RPoint);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        // Mirrors serialize's order, with one read per field.
        r.Read(out this.Type);
        r.Read(out this.AttachValue);
        r.Read(out this.Gold);
        r.Read(out this.Cash);
        r.Read(out this.Ppoint);
        r.Read(out this.RPoint);
      }
      #endregion
    }
}
