/*
 * Answer packet with id 3061 carrying a short-prefixed RaidBossGetDamage array and then the int
 * BossHP. BossHP is read only after every array entry has been rebuilt from the shared reader.
 */
namespace Net
{
  public class PacketRaidBossGetDamageAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public RaidBossGetDamage[] RBgetDamge;
      public int BossHP;


      public PacketRaidBossGetDamageAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3061;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // RBgetDamge must be non-null, and its length is cast to short, so it must stay at or
        // under 32767.
        w.Write((short)RBgetDamge.Length);
          foreach (RaidBossGetDamage i in RBgetDamge)
          {
              i.serialize(w);
          }
          w.Write(this.BossHP);

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        short count;
          r.Read(out count);
          RBgetDamge = new RaidBossGetDamage[count];
          for (int i = 0; i < count; ++i)
          {
              RBgetDamge[i] = new RaidBossGetDamage(r);
          }
          // BossHP comes after the list in both methods, so its position depends on the size of
          // the entries.
          r.Read(out this.BossHP);

      }
      #endregion
    }
}
