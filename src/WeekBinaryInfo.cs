/*
 * Packs a week's nine integer counters into a fixed 100-byte block and reads them back. serialize
 * writes the fields of week as 4-byte integers in a fixed order and pads the rest with zeros.
 * deserialize reads them in that same order, so the two methods must change together.
 */
using System;
using System.IO;

public class WeekBinaryInfo
{
	public bool sendflag;
	public weekInfo week;
	
	
	public WeekBinaryInfo(byte[] data)
	{
	}
	
	public WeekBinaryInfo()
	{
		sendflag=false;
	}
	
	
	public byte[] serialize() {
		MemoryStream group1=new MemoryStream();
        // Each field takes 4 bytes in the machine's byte order from BitConverter, and the order of
        // these writes is the block's layout.
        group1.Write (BitConverter.GetBytes(week.ver),0,4);
        group1.Write (BitConverter.GetBytes(week.BattleWin),0,4);
        group1.Write (BitConverter.GetBytes(week.DungeonClear),0,4);
        group1.Write (BitConverter.GetBytes(week.RaidBossClear),0,4);
        group1.Write (BitConverter.GetBytes(week.WorldBossCnt),0,4);
        group1.Write (BitConverter.GetBytes(week.Mix20),0,4);
        group1.Write (BitConverter.GetBytes(week.PetEnchent30),0,4);
        group1.Write (BitConverter.GetBytes(week.ItemEnchent50),0,4);
        group1.Write (BitConverter.GetBytes(week.SSItemGet),0,4);
        // Nine fields make 36 bytes, so 64 zero bytes pad the block to 100. If the fields ever
        // exceed 100 bytes, no padding is added.
        var restSize = 100 - group1.Length;
        for (int i = 0; i < restSize; i++)
        {
            group1.WriteByte(0);
        }

        var ret = group1.ToArray();
        group1.Close();
        group1.Dispose();
        return ret;
    }
    /// <summary>
    /// Expects data to hold at least 36 bytes starting at offset 0. The trailing padding is
    /// ignored.
    /// </summary>
    public void deserialize(byte[] data) {
		int offset =0;
		week.ver = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.BattleWin = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.DungeonClear = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.RaidBossClear = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.WorldBossCnt = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.Mix20 = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.PetEnchent30 = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.ItemEnchent50 = BitConverter.ToInt32(data, offset);
        offset += 4;
        week.SSItemGet = BitConverter.ToInt32(data, offset);
        offset += 4;
    }
}
