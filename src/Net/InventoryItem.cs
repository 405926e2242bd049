namespace Net
{
	/// <summary>
	/// One item of the inventory list answer (3010), in the layout OnProtocol.ResponseInventoryItemList
	/// reads per inventory type (E_INVEN_REG_TYPE): 3 (general) is id, code, Count; 1 (equipment) is
	/// id, code, ItemLV, Option1-4, Socket1-3, AccrueSuccessRate, with Count 1; 2 (hero) adds EqPos.
	/// The type 2 record is PartnerEQList's, with its InSock1-4 named Option1-4, and the field types
	/// are the same. Count is a short: LevelTraining keeps it in a short.
	/// </summary>
	public class InventoryItem
	{
		public long  id;
		public int   code;
		public short ItemLV;
		public int   Option1;
		public int   Option2;
		public int   Option3;
		public int   Option4;
		public int   Socket1;
		public int   Socket2;
		public int   Socket3;
		public short AccrueSuccessRate;
		public short EqPos;
		public short Count;
		public InventoryItem()
		{
		}
		public InventoryItem(PacketReader r, byte invenType)
		{
			r.Read(out id);
			r.Read(out code);
			if (invenType == 3)
			{
				r.Read(out Count);
				return;
			}
			r.Read(out ItemLV);
			r.Read(out Option1);
			r.Read(out Option2);
			r.Read(out Option3);
			r.Read(out Option4);
			r.Read(out Socket1);
			r.Read(out Socket2);
			r.Read(out Socket3);
			r.Read(out AccrueSuccessRate);
			if (invenType == 2)
				r.Read(out EqPos);
			Count = 1;
		}
		public void serialize(PacketWriter w, byte invenType)
		{
			w.Write(id);
			w.Write(code);
			if (invenType == 3)
			{
				w.Write(Count);
				return;
			}
			w.Write(ItemLV);
			w.Write(Option1);
			w.Write(Option2);
			w.Write(Option3);
			w.Write(Option4);
			w.Write(Socket1);
			w.Write(Socket2);
			w.Write(Socket3);
			w.Write(AccrueSuccessRate);
			if (invenType == 2)
				w.Write(EqPos);
		}
	}
}
