/*
 * Request packet with id 3110 that reports one fight as a flat record. The record holds the floor
 * and clear flag, five enemy HP bytes, four partner HP bytes and four long partner indexes, then
 * the int PlayerIDX and the PlayerHP byte. serialize and deserialize walk the fields in exactly
 * the declared order, so adding or moving a field means changing both methods together.
 */
namespace Net
{
  public class PacketPrisonResultReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public byte Floor;
        public byte isClear;
        /// <summary>
        /// Each HP value is a byte, so it holds 0 to 255.
        /// </summary>
        public byte Enemy1HP;
        public byte Enemy2HP;
        public byte Enemy3HP;
        public byte Enemy4HP;
        public byte Enemy5HP;
        public byte Partner1HP;
        public byte Partner2HP;
        public byte Partner3HP;
        public byte Partner4HP;
        /// <summary>
        /// The partner indexes are longs while PlayerIDX is an int, so partner and player indexes
        /// differ in width on the wire.
        /// </summary>
        public long Partner1IDX;
        public long Partner2IDX;
        public long Partner3IDX;
        public long Partner4IDX;
        public int PlayerIDX;
        public byte PlayerHP;
      public PacketPrisonResultReq() : base(getid())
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
        w.Write(this.Floor);
        w.Write(this.isClear);
        w.Write(this.Enemy1HP);
        w.Write(this.Enemy2HP);
        w.Write(this.Enemy3HP);
        w.Write(this.Enemy4HP);
        w.Write(this.Enemy5HP);
        w.Write(this.Partner1HP);
        w.Write(this.Partner2HP);
        w.Write(this.Partner3HP);
        w.Write(this.Partner4HP);
        w.Write(this.Partner1IDX);
        w.Write(this.Partner2IDX);
        w.Write(this.Partner3IDX);
        w.Write(this.Partner4IDX);
        w.Write(this.PlayerIDX);
        w.Write(this.PlayerHP);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        // These reads mirror the writes one for one, and a single mismatch shifts every later
        // field.
        r.Read(out this.Floor);
        r.Read(out this.isClear);
        r.Read(out this.Enemy1HP);
        r.Read(out this.Enemy2HP);
        r.Read(out this.Enemy3HP);
        r.Read(out this.Enemy4HP);
        r.Read(out this.Enemy5HP);
        r.Read(out this.Partner1HP);
        r.Read(out this.Partner2HP);
        r.Read(out this.Partner3HP);
        r.Read(out this.Partner4HP);
        r.Read(out this.Partner1IDX);
        r.Read(out this.Partner2IDX);
        r.Read(out this.Partner3IDX);
        r.Read(out this.Partner4IDX);
        r.Read(out this.PlayerIDX);
        r.Read(out this.PlayerHP);
      }
      #endregion
    }
}
