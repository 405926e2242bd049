/*
 * Answer packet with id 3059 whose body is an int MatchIDX, a short-prefixed RaidBossMatchInfo
 * array and an int BP, in that order. deserialize mirrors this layout through one shared reader.
 */
namespace Net
{
  public class PacketRaidBossMatchInfoAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public int MatchIDX;
      public RaidBossMatchInfo[] RBmatchInfo;
      public int BP;
      public PacketRaidBossMatchInfoAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3059;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        w.Write(this.MatchIDX);
        // RBmatchInfo must be non-null, and a count above 32767 does not fit the short prefix.
        w.Write((short)RBmatchInfo.Length);
          foreach (RaidBossMatchInfo i in RBmatchInfo)
          {
              i.serialize(w);
          }
          w.Write(this.BP);

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.MatchIDX);
        short count;
           r.Read(out count);
           this.RBmatchInfo =  new RaidBossMatchInfo[count];
           for (int i = 0; i < count; ++i)
           {
               this.RBmatchInfo[i] = new RaidBossMatchInfo(r);
           }
         // BP comes after the list, so it is reached only after every RaidBossMatchInfo has been
         // read.
         r.Read(out this.BP);
      }
      #endregion
    }
}
