/*
 * Answer packet with id 3109 whose body is only a short count followed by that many
 * UnderDungeonPartnerList entries. Each entry is written by its own serialize and rebuilt from the
 * shared reader during deserialize.
 */
namespace Net
{
  public class PacketPrisonPartnerGetListAns : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
      public UnderDungeonPartnerList[] partenrList;
      public PacketPrisonPartnerGetListAns() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3109;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // partenrList must be assigned before serialize, and an empty array sends a count of 0.
        w.Write((short)partenrList.Length);
          foreach(UnderDungeonPartnerList i in partenrList)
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
           // A count of 0 gives an empty array and skips the loop.
           partenrList = new UnderDungeonPartnerList[count];
           for (int i = 0; i < count; ++i)
           {
               partenrList[i] = new UnderDungeonPartnerList(r);
           }
      }
      #endregion
    }
}
