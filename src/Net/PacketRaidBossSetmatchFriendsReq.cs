/*
 * Request packet with id 3358 that sends three friend slots, each an int FAidx, a string FNickname
 * and a short FCharcterLv, followed by the int BossCode. serialize and deserialize step through
 * the slots in the same order. Any new slot or field must therefore be added to both methods at
 * the same position.
 */
namespace Net
{
  public class PacketRaidBossSetmatchFriendsReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
    /// <summary>
    /// The fields are grouped into slots by their trailing digit, 1 to 3.
    /// </summary>
    public int    FAidx1       ;
    public string FNickname1   ;
    public short  FCharcterLv1 ;
    public int    FAidx2       ;
    public string FNickname2   ;
    public short  FCharcterLv2 ;
    public int    FAidx3       ;
    public string FNickname3   ;
    public short  FCharcterLv3 ;
    public int    BossCode     ;
      public PacketRaidBossSetmatchFriendsReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3358;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.FAidx1);
        // Each slot's string sits between two fixed-width values, so its encoded length decides
        // where that slot's level starts.
        w.Write(this.FNickname1);
        w.Write(this.FCharcterLv1);
        w.Write(this.FAidx2);
        w.Write(this.FNickname2);
        w.Write(this.FCharcterLv2);
        w.Write(this.FAidx3);
        w.Write(this.FNickname3);
        w.Write(this.FCharcterLv3);
        w.Write(this.BossCode);

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.FAidx1);
        r.Read(out this.FNickname1);
        r.Read(out this.FCharcterLv1);
        r.Read(out this.FAidx2);
        r.Read(out this.FNickname2);
        r.Read(out this.FCharcterLv2);
        r.Read(out this.FAidx3);
        r.Read(out this.FNickname3);
        r.Read(out this.FCharcterLv3);
        // BossCode is read last, after all three slots.
        r.Read(out this.BossCode);

      }
      #endregion
    }
}
