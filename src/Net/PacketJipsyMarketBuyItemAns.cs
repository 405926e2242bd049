/*
 * Returns balances after a market purchase under id 3113: RemainGold, RemainCubic, RemainArenaP,
 * RemainCrusaderP and RemainWorldBossP as Int32, followed by a Type byte. serialize writes the id
 * and these values in declaration order, and deserialize reads them in that order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketJipsyMarketBuyItemAns: CProtocol
    {
	    /// <summary>
	    /// The five Remain values share the Int32 type, so only their write and read order keeps
	    /// each value in its own field.
	    /// </summary>
	    public Int32		RemainGold;
	    public Int32		RemainCubic;
	    public Int32		RemainArenaP;
	    public Int32		RemainCrusaderP;
	    public Int32		RemainWorldBossP;
	    public Byte		Type;
	    public Byte		bFitstBuy;
        public PacketJipsyMarketBuyItemAns() : base(getid()) { }
        public static Int16 getid() { return 3113; }
          
	    public override Byte[] serialize(out Int32 length)
        {
            PacketWriter p = new PacketWriter ();
            
		    p.writeProtocol (getid());
            p.Write(RemainGold);
            p.Write(RemainCubic);
            p.Write(RemainArenaP);
            p.Write(RemainCrusaderP);
            p.Write(RemainWorldBossP);
            p.Write(Type);
            
            return p.getFlushedBuffer (out length);
        }
        
        public override  void deserialize (Byte[] buff ) {
            
            PacketReader p = new PacketReader (buff);
            
            p.Read(out RemainGold);
            p.Read(out RemainCubic);
            p.Read(out RemainArenaP);
            p.Read(out RemainCrusaderP);
            p.Read(out RemainWorldBossP);
            p.Read(out Type);
            p.Read(out bFitstBuy);
        }
        
        
    }
}
