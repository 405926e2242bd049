/*
 * Answer for id 3041 describing one boss as the ints BossIDX, BossCode, EndDateSec and BossDamage,
 * the Int16 AtkCount and MaxCount, and the int PrevBossIDX. serialize writes the id and then these
 * seven fields, and deserialize reads them back in the same order.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketWorldBossGetListAns : CProtocol
	{
		//protocol define
		public int		BossIDX;
		public int		BossCode;
		public int		EndDateSec;
		public int		BossDamage;
		public Int16	AtkCount;
		public Int16	MaxCount;
		public int		PrevBossIDX;

		//constructor
		public PacketWorldBossGetListAns() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3041; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(BossIDX);
			writer.Write(BossCode);
			writer.Write(EndDateSec);
			writer.Write(BossDamage);
			writer.Write(AtkCount);
			writer.Write(MaxCount);
			writer.Write(PrevBossIDX);

			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			reader.Read(out BossIDX);
			reader.Read(out BossCode);
			reader.Read(out EndDateSec);
			reader.Read(out BossDamage);
			reader.Read(out AtkCount);
			reader.Read(out MaxCount);
			reader.Read(out PrevBossIDX);
		}
	}
}
