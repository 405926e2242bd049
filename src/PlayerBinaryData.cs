/*
 * Holds a player snapshot: version, job, level, character stats, eight costume slots, four active
 * skills with levels, and passive skills. It is written to and read from a byte buffer.
 * deserialize picks the layout from the leading version and accepts several older layouts. IsDiff
 * stops at the first field that differs.
 */
using UnityEngine;
using System;
using System.IO;
using Net;

public class PlayerBinaryData
{
	public	int		ver 	= 0;
	public	byte	job			= 0;
	public	int		lv			= 0;
	public  CharacterBinaryData	userData = null;
	public	int[]	custume		= new int[8];
	public	short[]	activeskills = new short[4];
	public byte[] activeskillsLevel = new byte[4];
	public	short[]	passiveskills	=	new short[5];

	public PlayerBinaryData()
	{
	}

	public	bool	IsDiff(PlayerBinaryData data)
	{
		if (data == null)
		{
			return true;
		}

		if (ver != data.ver)
		{
			return true;
		}

		if (job != data.job)
		{
			return true;
		}

		if (lv != data.lv)
		{
			return true;
		}

		// This snapshot lacking userData counts as a difference, even when data.userData is also
		// null.
		if ( userData == null )
		{
			return	true;
		}

		if (userData.IsDiff(data.userData))
		{
			return true;
		}

		for ( int i = 0; i < custume.Length; ++i )
		{
			if ( custume[i] != data.custume[i] )
			{
				return	true;
			}
		}

		for ( int i = 0; i < activeskills.Length; ++i )
		{
			if (activeskills[i] != data.activeskills[i])
			{
				return true;
			}	
		}

		for ( int i = 0; i < activeskillsLevel.Length; ++i )
		{
			if (activeskillsLevel[i] != data.activeskillsLevel[i])
			{
				return true;
			}	
		}

		for ( int i = 0; i < passiveskills.Length; ++i )
		{
			if (passiveskills[i] != data.passiveskills[i])
			{
				return true;
			}
		}

		return	false;
	}

	public void Convert( PlayerBinaryInfo data )
	{
		ver = data.ver;
		job = data.job;
		lv = data.lv;
		for (int i = 0; i < 8; ++i)
		{
			custume[i] = data.custume[i];
		}

		for ( int i = 0; i < 4; ++i )
		{
			activeskills[i] = data.activeskills[i];
		}

		userData = new CharacterBinaryData(data.job, data.lv);
		// Stats are scaled by 100 into ushort, so 12.5 is stored as 1250 and anything below 0.01
		// is dropped.
		userData.Atk = (ushort)(data.atk * 100);
		userData.Def = (ushort)(data.def * 100);
		userData.HP = (ushort)(data.hp * 100);
	}

	public byte[] serialize()
	{
		PacketWriter writer = new PacketWriter();

		writer.Write(ver);
		writer.Write(job);
		writer.Write(lv);
		// userData must already be set by deserialize, Convert or the caller; the default
		// constructor leaves it null.
		userData.serialize(writer);
		for (int i = 0; i < 8; ++i)
		{
			writer.Write(custume[i]);
		}

		for ( int i = 0; i < 4; ++i )
		{
			writer.Write(activeskills[i]);
		}
		
		for ( int i = 0; i < 4; ++i )
		{
			writer.Write(activeskillsLevel[i]);
		}

		// Versions before 13 carry four passive skills, later ones five.
		if (ver < 13)
		{
			for (int i = 0; i < 4; ++i)
			{
				writer.Write(passiveskills[i]);
			}
		}

		else
		{
			for (int i = 0; i < 5; ++i)
			{
				writer.Write(passiveskills[i]);
			}
		}

		byte[] buffer = new byte[writer.BaseStream.Length];
		writer.BaseStream.Seek(0, SeekOrigin.Begin);
		writer.BaseStream.Read(buffer, 0, buffer.Length);

		return buffer;
	}
	
	public void deserialize(byte[] buff)
	{
		PacketReader reader = new PacketReader(buff);

		reader.Read(out ver);

		// Version 13 and up reads five passive skills. Versions 11 and 12 read four and rebuild
		// active skill ids. Lower versions are parsed as PlayerBinaryInfo and converted.
		if (ver >= 13)
		{
			reader.Read(out job);
			reader.Read(out lv);
			userData = new CharacterBinaryData(reader, ver);
			for (int i = 0; i < 8; ++i)
			{
				reader.Read(out custume[i]);
			}

			for (int i = 0; i < 4; ++i)
			{
				reader.Read(out activeskills[i]);
			}

			for (int i = 0; i < 4; ++i)
			{
				reader.Read(out activeskillsLevel[i]);
			}

			for (int i = 0; i < 5; ++i)
			{
				reader.Read(out passiveskills[i]);
			}
		}

		else if (ver >=11)
		{
			reader.Read(out job);
			reader.Read(out lv);
			userData = new CharacterBinaryData(reader, ver);
			for (int i = 0; i < 8; ++i)
			{
				reader.Read(out custume[i]);
			}

			for (int i = 0; i < 4; ++i)
			{
				reader.Read(out activeskills[i]);
				// Older versions store short skill numbers, which are widened to 10000 + job *
				// 1000 + number, so job 2 skill 5 becomes 12005.
				activeskills[i] = (short)(10000 + (job * 1000 + activeskills[i]));
			}

			for (int i = 0; i < 4; ++i)
			{
				reader.Read(out activeskillsLevel[i]);
			}

			for (int i = 0; i < 4; ++i)
			{
				reader.Read(out passiveskills[i]);
			}
		}
		else if ( ver > 1 )
		{
			// 예전 버전
			PlayerBinaryInfo info = new PlayerBinaryInfo(buff);
			Convert(info);
		}
		else
		{
			// 더 예전버전... 상태 정보가 없다... 현재 정보에서 가져와야됨.
			PlayerBinaryInfo info = new PlayerBinaryInfo(buff);

			job = NetDataManager.Instance.playCharacter.Job;
			lv = NetDataManager.Instance.playCharacter.LV;
			// Overwriting info.job and info.lv makes Convert build userData for the current
			// character's job and level.
			info.job = job;
			info.lv = (short)lv;

			Convert(info);
		}
	}
};
