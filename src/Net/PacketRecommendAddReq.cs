/*
 * Request packet with id 3082 whose body is a single string NickName, written after the id and
 * read back by deserialize.
 */
namespace Net
{
  public class PacketRecommendAddReq : CProtocol
    {
      #region define
      #endregion
      #region property
      #endregion
      #region public
        public string NickName;
      public PacketRecommendAddReq() : base(getid())
      {
      
      }
      public static short getid()
      {
        return 3082;
      }
      public override byte[] serialize(out int length)
      {
        PacketWriter w = new PacketWriter();	// 하나의 패킷을 만드는 instance 생성 
        w.writeProtocol(getid());					// packet id 입력 
        // PacketWriter decides how the string is framed, so both methods must use the matching
        // string Write and Read.
        w.Write(this.NickName);

        return w.getFlushedBuffer(out length);
      }
      public override void deserialize(byte[] buff)
      {
        PacketReader r = new PacketReader(buff);	
        r.Read(out this.NickName);
      }
      #endregion
    }
}
