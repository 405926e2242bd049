/*
 * Holds four partner slots, each a code, a level and pet data, and turns them into and back from a
 * versioned byte buffer. IsDiff compares two instances field by field and stops at the first
 * difference.
 */
using UnityEngine;
using System.IO;
using Net;

public class PartnerBinaryData
{
	public	const	int	PET_CNT	=	4;

	public	int					ver			=	0;
	public	int[]				pCode		=	new int[PET_CNT];
	public	short[]				pLv			=	new short[PET_CNT];
	public	PetBinaryData[]		petData		=	new PetBinaryData[PET_CNT];

	public PartnerBinaryData()
	{
		for (int i = 0; i < PET_CNT; ++i)
		{
			petData[i] = new PetBinaryData();
		}
	}

	public	bool	IsDiff(PartnerBinaryData data)
	{
		if (data == null)
		{
			return true;
		}

		if (ver != data.ver)
		{
			return true;
		}

		for (int i = 0; i < PET_CNT; ++i)
		{
			if (pCode[i] != data.pCode[i])
			{
				return true;
			}

			if (pLv[i] != data.pLv[i])
			{
				return true;
			}

			// An empty slot holds empty pet data from the constructor on.
			if ( petData[i].IsDiff(data.petData[i]) )
			{
				return	true;
			}
		}

		return	false;
	}

	public byte[] serialize()
	{
		PacketWriter writer = new PacketWriter();

		writer.Write(ver);

		for ( int i = 0; i < PET_CNT; ++i )
		{
			writer.Write(pCode[i]);
			writer.Write(pLv[i]);
			petData[i].serialize(writer);	
		}
						
		// The writer's stream is copied out from its start. The buffer holds ver, then the code,
		// level and pet data for each slot in order, which is the order deserialize reads back.
		byte[] buffer = new byte[writer.BaseStream.Length];
		writer.BaseStream.Seek(0, SeekOrigin.Begin);
		writer.BaseStream.Read(buffer, 0, buffer.Length);
		
		return buffer;
	}

	public void deserialize(byte[] buff)
	{
		PacketReader reader = new PacketReader(buff);

		reader.Read(out ver);

		// A version of zero or less stops reading after the version, so codes, levels and pet data
		// keep their previous values.
		if (ver <= 0)
		{
			return;
		}

		for ( int i = 0; i < PET_CNT; ++i )
		{
			reader.Read(out pCode[i]);
			reader.Read(out pLv[i]);
			petData[i] = new PetBinaryData(reader, ver);
		}
	}
};
