/*
 * Request packet with id 3107 that sends a one-byte Refreashflag followed by the int iCostCubic,
 * and deserialize reads them back in that order.
 */
namespace Net
{
  public class PacketPrisonRefreshReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public byte Refreashflag;
      public int   iCostCubic;
      public PacketPrisonRefreshReq() : base(getid())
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
        // The byte goes first, and reordering these writes would misalign deserialize, which reads
        // Refreashflag before iCostCubic.
        w.Write(this.Refreashflag);
        w.Write(this.iCostCubic);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.Refreashflag);
    r.Read(out this.iCostCubic);
      }
      #endregion
    }
}
