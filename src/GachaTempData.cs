/*
 * Holds the details of one gacha draw: target, count, price, type and option byte; the
 * parameterless constructor leaves the numbers zero and target null.
 */
using UnityEngine;

public class GachaTempData
{
    public string target;
    public int Count = 0;
    public int price = 0;
    public byte gachaType = 0;
    public byte gachaOption = 0;

    public GachaTempData()
    { }

    public GachaTempData(string targetStr, int countValue, int priceValuie, byte typeValue, byte optionValue)
    {
        target = targetStr;
        Count = countValue;
        price = priceValuie;
        gachaType = typeValue;
        gachaOption = optionValue;
    }
}
