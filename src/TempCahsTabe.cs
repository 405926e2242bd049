/*
 * Holds one market entry's type, market code, price, icons, name, description, atlas name, event,
 * sold-out flag and quantity. The full constructor copies each argument into its field, with
 * soldOut and itemEA defaulting to 0; the empty constructor leaves every field at its default,
 * with isActive false.
 */
using UnityEngine;
using Net;

public class TempCahsTabe
{
	public int type;
	public int marketCode;
	public int price;
	public string targetIcon;
	public string stuffIcon;
	public string name;
	public bool isActive = false;
	public int id;
	public string discrip;
	public string atlas;
	public EVENT eEvent;
	public byte soldOut;
	public int itemEA;
	public TempCahsTabe() { }
	public TempCahsTabe(EVENT eEvent, int typeValue, int marketCodeValue, int priceValue, string targeticonValue, string stuffIconValue,
						string nameValue, int idValue, string discripValue, string atlasname, bool isActive, byte soldOut = 0, int itemEA = 0)
	{
		this.eEvent = eEvent;
		this.type = typeValue;
		this.marketCode = marketCodeValue;
		this.price = priceValue;
		this.targetIcon = targeticonValue;
		this.stuffIcon = stuffIconValue;
		this.name = nameValue;
		this.isActive = isActive;
		this.id = idValue;
		this.discrip = discripValue;
		this.atlas = atlasname;
		this.soldOut = soldOut;
		this.itemEA = itemEA;
	}
}
