/*
 * Builds the login request under id 1000 from five strings (Name, Pass, Version, BicoreCode and
 * Plaform), a type byte placed between Pass and Version, and an Int16 SeasonNum placed last.
 * serialize writes the id and the seven fields in declaration order, and deserialize reads them in
 * the same order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketLoginReq: CProtocol
    {
	    public String		Name;
	    public String		Pass;
	    public Byte		type;
	    public String		Version;
	    public String		BicoreCode;
	    public String		Plaform;
	    /// <summary>
	    /// SeasonNum comes after every string, so where it lands depends on how each preceding
	    /// string is written and read.
	    /// </summary>
	    public Int16		SeasonNum;
        public PacketLoginReq() : base(getid()) { }
        public static Int16 getid() { return 1000; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(Name);
            p.Write(Pass);
            p.Write(type);
            p.Write(Version);
            p.Write(BicoreCode);
            p.Write(Plaform);
            p.Write(SeasonNum);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out Name);
            p.Read(out Pass);
            p.Read(out type);
            p.Read(out Version);
            p.Read(out BicoreCode);
            p.Read(out Plaform);
            p.Read(out SeasonNum);
        }
        
        
    }
}
