/*
 * Answer packet with id 3112 whose deserialize reads a short count and then builds that many
 * UnderDungeonPlayerList entries from one shared reader.
 */
namespace Net
{
  public class PacketPrisonPlayerInfoAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public UnderDungeonPlayerList[] playerList;
      public PacketPrisonPlayerInfoAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3112;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 

        
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        // The out parameter is always assigned by Read, and a count of 0 leaves playerList as an
        // empty array, not null.
        short count=0;
          r.Read(out count);
                  playerList = new UnderDungeonPlayerList[count];
          for (int i = 0; i < count; ++i)
          {
              // Every entry is built from the same reader, so the entries come back in the order
              // they were sent.
              playerList[i] = new UnderDungeonPlayerList(r);
          }
      }
      #endregion
    }
}
