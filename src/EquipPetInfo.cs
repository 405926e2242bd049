using UnityEngine;

public class EquipPetInfo
{
    public int Lv; // 레벨

    public long id;   // 동물 번호

    public int entityID;    // 펫 번호
    public int code; // 펫 코드 
    public int exp;
    public Net.PacketPartnerInfoAns stateData;  // 스탯
    public Pet script; 
    /// <summary>
    /// Holds one level for each of three skills.
    /// </summary>
    public int[] skillLV = new int[3];  
}
