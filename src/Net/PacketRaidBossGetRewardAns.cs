/*
 * Answer packet with id 3062 carrying a short-prefixed RaidBossResutReward array followed by the
 * int PrimiumPoint, both written and read in that order.
 */
namespace Net
{
  public class PacketRaidBossGetRewardAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public RaidBossResutReward[] RBossResultReward;
      public int PrimiumPoint;


      public PacketRaidBossGetRewardAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3062;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // RBossResultReward must be non-null, and an empty array sends a count of 0 with
        // PrimiumPoint right after it.
        w.Write((short)RBossResultReward.Length);
          foreach (RaidBossResutReward i in RBossResultReward)
          {
              i.serialize(w);
          }
          w.Write(this.PrimiumPoint);

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        short count;
          r.Read(out count);
          // Every entry is rebuilt from the same reader, so PrimiumPoint is read only after the
          // last entry.
          RBossResultReward = new RaidBossResutReward[count];
          for (int i = 0; i < count; ++i)
          {
              RBossResultReward[i] = new RaidBossResutReward(r);
          }
          r.Read(out this.PrimiumPoint);

      }
      #endregion
    }
}
