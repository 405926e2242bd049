/*
 * Answer packet with id 3020 that returns a run of scalar values, then a short-prefixed DropItem
 * array, then PartnerCode and Rpoint. Because the array sits in the middle of the record,
 * deserialize must read every DropItem from the shared reader before it can reach the two trailing
 * ints. serialize and deserialize therefore list their fields in the same order.
 */
namespace Net
{
  public class PacketQuestAcceptAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int ap;
      public int APTimeSec;
      public int bp;
      public int bptime;
      /// <summary>
      /// UseSP is the only byte among the leading scalar fields.
      /// </summary>
      public byte UseSP;
      public int sp;
      public int MaxGold;
	  public int MaxEXP;
      public int Relic;
      public DropItem[] DropItems;
      public int PartnerCode;
      public int Rpoint;
      public PacketQuestAcceptAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3020;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.ap);
        w.Write(this.APTimeSec);
        w.Write(this.bp);
        w.Write(this.bptime);
        w.Write(this.UseSP);
        w.Write(this.sp);
        w.Write(this.MaxGold);
		  w.Write(this.MaxEXP);
        w.Write(this.Relic);
        // DropItems must be non-null, and an empty array writes a count of 0 with PartnerCode
        // immediately after it.
        w.Write((short)this.DropItems.Length);
          foreach(DropItem i in this.DropItems)
          {
              i.serialize(w);
          }
        w.Write(this.PartnerCode);
        w.Write(this.Rpoint);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.ap);
        r.Read(out this.APTimeSec);
        r.Read(out this.bp);
        r.Read(out this.bptime);
        r.Read(out this.UseSP);
        r.Read(out this.sp);
        r.Read(out this.MaxGold);
		  r.Read(out this.MaxEXP);
        r.Read(out this.Relic);
        short count;
           r.Read(out count);
           // A zero count gives an empty array, never null.
           this.DropItems =  new DropItem[count];
           for (int i = 0; i < count; ++i)
           {
               this.DropItems[i] = new DropItem(r);
           }
         
        r.Read(out this.PartnerCode);
        r.Read(out this.Rpoint);
      }
      #endregion
    }
}
