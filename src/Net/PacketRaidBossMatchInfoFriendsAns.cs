/*
 * Answer packet with id 3359 carrying an int MatchIDX followed by a short-prefixed
 * RaidBossMatchInfo array. This is the same leading layout as PacketRaidBossMatchInfoAns but
 * without the trailing BP.
 */
namespace Net
{
  public class PacketRaidBossMatchInfoFriendsAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int MatchIDX;
      public RaidBossMatchInfo[] RBmatchInfo;
      public PacketRaidBossMatchInfoFriendsAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3359;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.MatchIDX);
        // RBmatchInfo must be non-null, and its length is sent as a short.
        w.Write((short)RBmatchInfo.Length);
          foreach (RaidBossMatchInfo i in RBmatchInfo)
          {
              i.serialize(w);
          }

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.MatchIDX);
        short count;
           r.Read(out count);
           // A zero count gives an empty array, and otherwise each entry's constructor reads from
           // r in turn.
           this.RBmatchInfo =  new RaidBossMatchInfo[count];
           for (int i = 0; i < count; ++i)
           {
               this.RBmatchInfo[i] = new RaidBossMatchInfo(r);
           }
      }
      #endregion
    }
}
