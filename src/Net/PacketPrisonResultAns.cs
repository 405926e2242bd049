/*
 * Answer packet with id 3110 carrying five ints and a trailing byte. serialize and deserialize
 * handle them in one fixed sequence, with no count prefix or optional fields.
 */
namespace Net
{
  public class PacketPrisonResultAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      /// <summary>
      /// Gained and total amounts travel as separate ints, paired for gold and for dungeon points.
      /// </summary>
      public int GainGold;
      public int TotalGold;
      public int GainDungeonPoint;
      public int TotalDungeonPoint;
      public int itemCode;
      /// <summary>
      /// itemCount is the only byte field, so it ranges from 0 to 255, and it is the last value on
      /// the wire.
      /// </summary>
      public byte itemCount;
      public PacketPrisonResultAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3110;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.GainGold);
        w.Write(this.TotalGold);
        w.Write(this.GainDungeonPoint);
        w.Write(this.TotalDungeonPoint);
        w.Write(this.itemCode);
        w.Write(this.itemCount);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.GainGold);
        r.Read(out this.TotalGold);
        r.Read(out this.GainDungeonPoint);
        r.Read(out this.TotalDungeonPoint);
        r.Read(out this.itemCode);
        r.Read(out this.itemCount);
      }
      #endregion
    }
}
