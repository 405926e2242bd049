/*
 * Request for id 3025 with a character index and a byte Readtype. Setting CharacterIDX also
 * records the value in the shared NetDataManager instance, and serialize writes the id, then
 * CharacterIDX, then Readtype.
 */
using UnityEngine;
using System;

namespace Net
{
	public class PacketSkillOwnListReq : CProtocol
	{
		
		private int		mCharacterIDX = 0;
		public int		CharacterIDX
		{
			get { return mCharacterIDX; }
			set
			{
                // Assigning CharacterIDX stores the value as
                // NetDataManager.Instance.LastRquest_CharacterIDX. The last requested index is
                // thus kept in shared state as soon as it is set.
                NetDataManager.Instance.LastRquest_CharacterIDX = value;
                gamemanager.Job_Type Temp_Job = gamemanager.Job_Type.IS_JOB_GUARDIAN;
                for (int i = 0; i < NetDataManager.Instance.characterList.Count; ++i)
                {
                    if (NetDataManager.Instance.characterList[i].CharacterIDX == NetDataManager.Instance.LastRquest_CharacterIDX)
                    {
                        Temp_Job = (gamemanager.Job_Type)NetDataManager.Instance.characterList[i].Job;
                        break;
                    }
                }

                mCharacterIDX = value;
			}
		}

		public Byte		Readtype;

		//constructor
		public PacketSkillOwnListReq() : base(getid()) { }

		//Getter
		public static short getid()	{ return 3025; }

		//writer
		public override byte[] serialize(out int length)
		{
			PacketWriter	writer = new PacketWriter();

			writer.writeProtocol(getid());

			writer.Write(CharacterIDX);
			writer.Write(Readtype);
			return writer.getFlushedBuffer(out length);
		}

		//reader
		public override void deserialize(byte[] buff)
		{
			PacketReader	reader = new PacketReader(buff);
			// Reading into mCharacterIDX directly skips the setter, so deserialize leaves
			// NetDataManager unchanged.
			reader.Read(out mCharacterIDX);
			reader.Read(out Readtype);
		}
	}
}
