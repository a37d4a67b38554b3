/*
 * Holds one purchasable item's name, price, type and index, and formats them as labels; type 0 is
 * labelled as the store, 1 as the car shop, and any other value as the garage.
 */
using UnityEngine;



/*
 * Holder class for upgrades and skills
 */

[System.Serializable]
public class MoneyStep
{

	public int index;
	public int price;
	public string nickname = "empty";
	public string savename = "empty";
	public string description = "?";
	public int type;

	
	/// <summary>
	/// Both nickname and savename take the given name, while description keeps its default.
	/// </summary>
	public MoneyStep(string nam, int myPrice, int tyyppi, int indeksi)
	{
		nickname = nam;
		savename = nam;
		price = myPrice;
		type = tyyppi;
		index = indeksi;
	}

	public int getIndex()
	{
		return index;
	}

	public string getName()
	{
		return nickname;
	}

	public int getStep()
	{
		return price;
	}

	public int getType()
	{
		return type;
	}

	public string getDescription()
	{
		return description;
	}

	public string getSpecs()
	{
		return nickname + " - $" + price + " - (" + type + ")";
	}

	public string getStoreName()
	{
		if (type == 0)
		{
			return "STORE";
		}
		else if (type == 1)
		{
			return "CAR SHOP";
		}
		else return "GARAGE";
	}

	public string getPriceTag()
	{
		// Example: a type-1 step named "turbo" at price 500 gives CAR SHOP, a line break, then
		// "TURBO", $500.
		return getStoreName() + "\n\"" + nickname.ToUpper() + "\", $" + price;
	}
}
