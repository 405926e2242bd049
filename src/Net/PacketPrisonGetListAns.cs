/*
 * Answer packet with id 3108 carrying a short-prefixed array of UnderDungeonFloorList entries
 * followed by a one-byte RefreshFlag. deserialize rebuilds the array by handing its reader to each
 * entry's constructor, so its read order must match serialize's write order.
 */
namespace Net
{
  public class PacketPrisonGetListAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public UnderDungeonFloorList[] floorList;
      public byte RefreshFlag;
      public PacketPrisonGetListAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3108;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // floorList must be non-null before serialize, and because the count is sent as a short it
        // holds at most 32767 entries.
        w.Write((short)floorList.Length);
          foreach(UnderDungeonFloorList i in floorList)
          {
              i.serialize(w);
          }
        w.Write(this.RefreshFlag);
        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        short count;
           r.Read(out count);
           floorList = new UnderDungeonFloorList[count];
           for (int i = 0; i < count; ++i)
           {
               floorList[i] = new UnderDungeonFloorList(r);
           }

       
    // Read only after every floor entry has taken its bytes from r.
    r.Read(out this.RefreshFlag);
      }
      #endregion
    }
}
