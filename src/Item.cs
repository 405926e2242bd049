/*
 * Holds one item definition parsed from a comma-separated data line: its stats, its grade and its
 * upgrade cap. read fills every field by column position. It turns text columns into enum values
 * through case-insensitive name lookups that fall back to a default when nothing matches, then
 * derives maxLevel and the grade sprite from the grade. Clone builds a new Item by copying the
 * fields one by one.
 */
using UnityEngine;

public class Item 
{
	public enum ItemType  { Equi = 0, Gem, Evo, Etc, Pot, Tok, TOTALTYPE }
	public enum Parts { ARM = 0, HEAD,LEG,SHOULDER,LOWER, UPPER, LEFTHANDWEAPON, RIGHTHANDWEAPON, NECK, RING, TOTALPARTS,
		// Slots this game has no costume for (Player.LoadParts leaves them empty): past TOTALPARTS.
		BACK, ARROW }
	/// <summary>The inventory an item sits in (E_INVEN_REG_TYPE's spelling for the evolution shop).</summary>
	public enum ItemTab { Warehouse = E_INVEN_REG_TYPE.Inven }
	/// <summary>The item grade (the int Item.grade): 1 D .. 6 SS, as GetSpriteNameByGrade reads it.</summary>
	public enum GradeType { None = 0, D, C, B, A, S, SS }

    /// <summary>
    /// read never sets this; Clone copies it.
    /// </summary>
    public bool isCanMake = false;
		

	public string name = null;
	public ItemType type;
	public int id;
	public string iconfilename = null;
	
	public Parts partstype;
	public string meshfilename = null;

	public gamemanager.Job_Type ownerjob;
	
	public float price;
	public float attak;
	public float defence;
	
	public float Str ;
	public float Dex ;
	public float Int ;
	public float Vit ;
	public float AllStat;
	public float Cri ;
	public float CriAtk;
	public float Dod ;
	public float Allre ;
	public float MoveSpeed ;
	public float ExpUp ;
	public float GoldUp ;
	public float BossAtk ;
	public float LifeArb ;
	public float AttackSpeed;
	
	public int grade;
	public int limitlevel;
	public string introduce;

    public int OptionCount = 0;
    public int OptionCap = 0;
    public int OptionWithSocket = 0;

    public int maxLevel = 0;
    public bool isSelected = false;

    public string gradeSprite; // Grade 에따른 스프라이트네임 반환

    /// <summary>
    /// Compares the lowercased text with the names of the first 17 Job_Type values; with no match
    /// it returns IS_JOB_JOB_10.
    /// </summary>
    gamemanager.Job_Type stringtoJobType(string str)
    {
        string key = str.ToLower();

        for (int i = 0; i < 17; ++i)
        {
            gamemanager.Job_Type temp = (gamemanager.Job_Type)i;
            if (temp.ToString().ToLower() == key)
                return temp;
        }
        return gamemanager.Job_Type.IS_JOB_JOB_10;
    }

    /// <summary>
    /// Matches names case-insensitively, e.g. "GEM" gives Gem; unknown text returns TOTALTYPE.
    /// </summary>
    ItemType stringtoItemType(string str)
    {
        string key = str.ToLower();

        for (int i = 0; i < (int)(ItemType.TOTALTYPE); ++i)
        {
            ItemType temp = (ItemType)i;
            if (temp.ToString().ToLower() == key)
                return temp;
        }

        return ItemType.TOTALTYPE;
    }

    /// <summary>
    /// Only names before TOTALPARTS can match, so BACK and ARROW are never returned; unknown text
    /// gives TOTALPARTS.
    /// </summary>
    Parts stringtoItemParts(string str)
    {
        string key = str.ToLower();

        for (int i = 0; i < (int)(Parts.TOTALPARTS); ++i)
        {
            Parts temp = (Parts)i;
            if (temp.ToString().ToLower() == key)
                return temp;
        }

        return Parts.TOTALPARTS;
    }


	public void read(string line)
	{					
		char[] delimiterChars = {  ','  };
		// Empty fields are removed, so one blank column shifts every later index. A line needs at
		// least 31 non-empty fields, or indexing throws.
		string[] words = line.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

        name = BiLocalization.Get (words[0]);
		type = stringtoItemType(words[1]);
		id = int.Parse(words[2]);
		
		iconfilename = words[3];
		
		partstype = stringtoItemParts(words[4]);
		meshfilename = words[5];
		
		ownerjob = stringtoJobType(words[6]);
		
		// float.Parse and int.Parse use the current culture and throw on malformed text.
		price = float.Parse(words[7]);
		
		attak = float.Parse(words[8]);
		defence = float.Parse(words[9]);
		
		Str = float.Parse(words[10]);
		Dex = float.Parse(words[11]);
		Int = float.Parse(words[12]);
		Vit = float.Parse(words[13]);
		AllStat = float.Parse(words[14]);
		Cri = float.Parse(words[15]);
		CriAtk = float.Parse(words[16]);
		Dod = float.Parse(words[17]);
		Allre = float.Parse(words[18]);
		MoveSpeed = float.Parse(words[19]);
		ExpUp = float.Parse(words[20]);
		GoldUp = float.Parse(words[21]);
		BossAtk = float.Parse(words[22]);
		LifeArb = float.Parse(words[23]);
		AttackSpeed = float.Parse(words[24]);		
		
		grade = int.Parse(words[25]);		
		limitlevel = int.Parse(words[26]);
        try
        {
		    // A numeric column is used as a localization key; on any failure, such as non-numeric
		    // text, the raw column is kept instead.
		    introduce = BiLocalization.Get(int.Parse(words[27]));
        }
        catch
        {
            introduce = words[27];
        }

        OptionCount = int.Parse(words[28]);
        OptionCap = int.Parse(words[29]);
        OptionWithSocket = int.Parse(words[30]);


        // Grades 0 and 1 get 3, and each grade above adds one, e.g. grade 4 gives 6 and grade 6
        // gives 8. Any other grade leaves maxLevel as it was.
        switch (grade)
        {
           case 0: maxLevel = 3; break;
           case 1: maxLevel = 3; break;
           case 2: maxLevel = 4; break;
           case 3: maxLevel = 5; break;
           case 4: maxLevel = 6; break;
           case 5: maxLevel = 7; break;
           case 6: maxLevel = 8; break;
        }

        gradeSprite = gamemanager.Instance.GetSpriteNameByGrade(grade);
        isSelected = false;
	}
	
	
	
	/// <summary>
	/// Copies every field, so a new field must be added here too, or clones will carry its default
	/// value.
	/// </summary>
	public Item Clone()
	{
		Item clone = new Item();
		
		
		clone.name = name;
		clone.type = type;
		clone.id = id;
		clone.iconfilename = iconfilename;
		
		clone.partstype = partstype;
		clone.meshfilename = meshfilename;
		
		clone.ownerjob = ownerjob;
		
		clone.price = price;
		clone.attak = attak;
		clone.defence = defence;
		
		clone.Str = Str;
		clone.Dex = Dex;
		clone.Int = Int;
		clone.Vit = Vit;
		clone.AllStat = AllStat;
		clone.Cri = Cri;
		clone.CriAtk = CriAtk;
		clone.Dod = Dod;
		clone.Allre = Allre;
		clone.MoveSpeed = MoveSpeed;
		clone.ExpUp = ExpUp;
		clone.GoldUp = GoldUp;
		clone.BossAtk = BossAtk;
		clone.LifeArb = LifeArb;
		clone.AttackSpeed = AttackSpeed;
		
		clone.grade = grade;
		clone.limitlevel = limitlevel;
		clone.introduce = introduce;

        clone.OptionCount = OptionCount;
        clone.OptionCap = OptionCap;
        clone.OptionWithSocket = OptionWithSocket;

        clone.maxLevel = maxLevel;
        clone.isSelected = isSelected;
        clone.gradeSprite = gradeSprite;
        clone.isCanMake = isCanMake;
		
		return clone;
	}
	
	
} 
