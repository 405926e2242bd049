/*
 * Answer packet with id 3064 whose body is only a short count followed by that many
 * RaidBossBossList entries. Each entry writes itself to the writer and is rebuilt from the reader.
 */
namespace Net
{
  public class PacketRaidBossBossListAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public RaidBossBossList[] RBbossList;

      public PacketRaidBossBossListAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3064;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // RBbossList must be assigned before serialize, and an empty array sends a count of 0.
        w.Write((short)RBbossList.Length);
          foreach (RaidBossBossList i in RBbossList)
          {
              i.serialize(w);
          }

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        short count;
          r.Read(out count);
          // A negative count read from a malformed buffer makes this allocation throw an
          // OverflowException.
          RBbossList = new RaidBossBossList[count];
          for (int i = 0; i < count; ++i)
          {
              RBbossList[i] = new RaidBossBossList(r);
          }

      }
      #endregion
    }
}
