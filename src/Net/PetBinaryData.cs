using System.Reflection;

namespace Net
{
	/// <summary>
	/// One partner's stats inside PartnerBinaryData: CharacterBinaryData's record followed by the
	/// three skill levels. The partner state (PacketPartnerInfoAns) carries the same stat fields as
	/// the character state (PacketCharacterStatusAns), so both conversions are the character's,
	/// copied across by field name.
	/// </summary>
	public class PetBinaryData : CharacterBinaryData
	{
		public short[] SkillLV = new short[3];

		public PetBinaryData()
		{
		}

		public PetBinaryData(PacketReader r, int version)
			: base(r, version)
		{
			for (int i = 0; i < SkillLV.Length; ++i)
				r.Read(out SkillLV[i]);
		}

		/// <summary>A null state leaves every stat 0, as CharacterBinaryData does.</summary>
		public PetBinaryData(PacketPartnerInfoAns data)
			: base(data == null ? null : CopyFields(data, new PacketCharacterStatusAns()))
		{
		}

		public PacketPartnerInfoAns ToPartnerState()
		{
			return CopyFields(ToCharacterState(), new PacketPartnerInfoAns());
		}

		public new void serialize(PacketWriter w)
		{
			base.serialize(w);
			for (int i = 0; i < SkillLV.Length; ++i)
				w.Write(SkillLV[i]);
		}

		public bool IsDiff(PetBinaryData data)
		{
			if (base.IsDiff(data)) return true;
			for (int i = 0; i < SkillLV.Length; ++i)
				if (SkillLV[i] != data.SkillLV[i]) return true;
			return false;
		}

		static T CopyFields<T>(object from, T to)
		{
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				FieldInfo src = from.GetType().GetField(f.Name, BindingFlags.Public | BindingFlags.Instance);
				if (src != null && src.FieldType == f.FieldType)
					f.SetValue(to, src.GetValue(from));
			}
			return to;
		}
	}
}
