/*
 * Defines character-management packets as request/answer pairs that share ids: add (3005), costume
 * lookup (3050), list (3004), remove (3006) and select (3007). Requests carry the slot, job or
 * CharacterIDX the server acts on, while the add and remove answers and the list request carry no
 * body. The costume answer returns a job and eight item codes in fixed order. The list answer
 * returns a short-counted array of CharacterListCharacterInfo, and the select answer returns the
 * chosen character's job, level and experience. Each class reads its fields in the order it writes
 * them, starting with the first field rather than the protocol id.
 */
using UnityEngine;

namespace Net
{
	/// <summary>
	/// The answer to character creation has no fields; receiving id 3005 back is the whole reply.
	/// </summary>
	public class PacketCharacterAddAns : CProtocol
	{
		public static short getid() {return 3005;}

		public PacketCharacterAddAns()
			: base(PacketCharacterAddAns.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
		}
	}

	public class PacketCharacterAddReq : CProtocol
	{
		public static short getid() {return 3005;}

        /// <summary>
        /// Slot and Job are written and read in this order, one byte each, so the body is two
        /// bytes.
        /// </summary>
        public byte Slot;
        public byte Job;

        public PacketCharacterAddReq()
            : base(PacketCharacterAddReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            writer.Write(Slot);
            writer.Write(Job);

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
            reader.Read(out Slot);
            reader.Read(out Job);
		}
	}

    /// <summary>
    /// Costume answer for id 3050: the job byte followed by eight int item codes for glove, head,
    /// shoes, shoulder, lower, upper, left weapon and right weapon.
    /// </summary>
    public class PacketCharacterGetCosAns : CProtocol
    {
        public static short getid() { return 3050; }

        public byte Job;
        public int GloveItemCode;
        public int HeadItemCode;
        public int ShoesItemCode;
        public int ShoulderItemCode;
        public int LowerItemCode;
        public int UpperItemCode;
        public int LeftWeaponItemCode;
        public int RightWeaponCode;

        public PacketCharacterGetCosAns()
            : base(PacketCharacterGetCosAns.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());


            // Job goes first so the reader knows the job before the eight item codes; reordering
            // these writes would misassign every slot on the receiving side.
            writer.Write( Job  );
            writer.Write(GloveItemCode);
            writer.Write(HeadItemCode);
            writer.Write(ShoesItemCode);
            writer.Write(ShoulderItemCode);
            writer.Write(LowerItemCode);
            writer.Write(UpperItemCode);
            writer.Write(LeftWeaponItemCode);
            writer.Write(RightWeaponCode);

            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            // Reads mirror serialize exactly: one byte, then eight ints in the same slot order.
            PacketReader reader = new PacketReader(buff);
            reader.Read(out Job);
            reader.Read(out GloveItemCode);
            reader.Read(out HeadItemCode);
            reader.Read(out ShoesItemCode);
            reader.Read(out ShoulderItemCode);
            reader.Read(out LowerItemCode);
            reader.Read(out UpperItemCode);
            reader.Read(out LeftWeaponItemCode);
            reader.Read(out RightWeaponCode);

        }
    }

    public class PacketCharacterGetCosReq : CProtocol
    {
        public static short getid() { return 3050; }

        /// <summary>
        /// The request sends CharacterIDX as an int followed by BJob as a byte, in that order.
        /// </summary>
        public int CharacterIDX;
        public byte BJob;

        public PacketCharacterGetCosReq()
            : base(PacketCharacterGetCosReq.getid())
        {
        }


        public override byte[] serialize(out int length)
        {
            PacketWriter writer = new PacketWriter();
            writer.writeProtocol(getid());
            writer.Write(CharacterIDX);
            writer.Write(BJob);


            return writer.getFlushedBuffer(out length);
        }

        public override void deserialize(byte[] buff)
        {
            PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);
            reader.Read(out BJob);

        }
    }


	/// <summary>
	/// The answer to the character list request: a short count followed by one
	/// CharacterListCharacterInfo per character.
	/// </summary>
	public class PacketCharacterListAns : CProtocol
	{
		public static short getid() {return 3004;}


        public CharacterListCharacterInfo[] charInfos;	  //캐릭터 정보


		public PacketCharacterListAns()
			: base(PacketCharacterListAns.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            // The cast to short keeps the count correct only up to 32767 characters, and a null
            // charInfos throws on .Length.
            writer.Write((short)this.charInfos.Length);
            foreach (CharacterListCharacterInfo temp in this.charInfos)
            {
                temp.serialize(writer);
            }
			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);

			short infoListLength;
            reader.Read(out infoListLength);
            // Zero gives an empty list and skips the loop; a negative count makes this allocation
            // throw before any entry is read.
            charInfos = new CharacterListCharacterInfo[infoListLength];
            for (int i = 0; i < infoListLength; i++)
            {

                // Each constructor advances the shared reader past its own fields, so entries must
                // be read in sequence.
                charInfos[i] = new CharacterListCharacterInfo(reader);
            }
		}
	}


	/// <summary>
	/// The list request sends only id 3004; the server needs no parameters to return the list.
	/// </summary>
	public class PacketCharacterListReq : CProtocol
	{
		public static short getid() {return 3004;}


		public PacketCharacterListReq()
			: base(PacketCharacterListReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
		}
	}

	/// <summary>
	/// The remove answer carries no fields; the id alone acknowledges the request.
	/// </summary>
	public class PacketCharacterRemoveAns : CProtocol
	{
		public static short getid() {return 3006;}

		public PacketCharacterRemoveAns()
			: base(PacketCharacterRemoveAns.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
		}
	}

	public class PacketCharacterRemoveReq : CProtocol
	{
		public static short getid() {return 3006;}

        /// <summary>
        /// Identifies the character to remove; it is the request's only field and is sent as an
        /// int.
        /// </summary>
        public int CharacterIDX;

		public PacketCharacterRemoveReq()
			: base(PacketCharacterRemoveReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());
            writer.Write(CharacterIDX);

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);
		}
	}

	/// <summary>
	/// The select answer returns the chosen character's job, level and experience.
	/// </summary>
	public class PacketCharacterSelectAns : CProtocol
	{
		public static short getid() {return 3007;}


        public byte Job;
        public short LV;
        public int EXP;


		public PacketCharacterSelectAns()
			: base(PacketCharacterSelectAns.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());

            // The layout is a byte, a short and an int, and deserialize reads them back in this
            // same order.
            writer.Write(this.Job);
            writer.Write(this.LV);
            writer.Write(this.EXP);

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);

            reader.Read(out this.Job);
            reader.Read(out this.LV);
            reader.Read(out this.EXP);
		}
	}

	public class PacketCharacterSelectReq : CProtocol
	{
		public static short getid() {return 3007;}

        /// <summary>
        /// Identifies the character to select; the request body is just this int.
        /// </summary>
        public int CharacterIDX;

		public PacketCharacterSelectReq()
			: base(PacketCharacterSelectReq.getid())
		{
		}


		public override byte[] serialize(out int length)
		{
			PacketWriter writer = new PacketWriter();
			writer.writeProtocol(getid());
            writer.Write(CharacterIDX);

			return writer.getFlushedBuffer(out length);
		}

		public override void deserialize(byte[] buff)
		{
			PacketReader reader = new PacketReader(buff);
            reader.Read(out CharacterIDX);

		}
	}
}
