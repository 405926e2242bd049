/*
 * Answer packet with id 3019 carrying a short-prefixed Quest array, followed by a short
 * ChallengerChance and a byte ChallengerCharType. The two trailing values are read only after
 * every Quest has been built from the shared reader.
 */
namespace Net
{
  public class PacketQuestListAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public Quest[] quests;
      public short ChallengerChance;
      public byte ChallengerCharType;
      public PacketQuestListAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3019;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // quests must be non-null before serialize, and its length travels as a short.
        w.Write((short)this.quests.Length);
          foreach(Quest i in this.quests)
          {
              i.serialize(w);
          }
        w.Write(this.ChallengerChance);
        w.Write(this.ChallengerCharType);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        short count;
           r.Read(out count);
           this.quests =  new Quest[count];
           for (int i = 0; i < count; ++i)
           {
               this.quests[i] = new Quest(r);
           }
         
        // The widths here must match serialize: a short first, then a byte.
        r.Read(out this.ChallengerChance);
        r.Read(out this.ChallengerCharType);
      }
      #endregion
    }
}
