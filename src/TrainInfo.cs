/*
 * Stores a train's base stats and upgrade levels per UpgradeType, its price, owned flag and name,
 * and saves or restores the levels and owned flag as a comma-separated string.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainInfo 
{
	public Dictionary<UpgradeType, float> base_val;
	public Dictionary<UpgradeType, int> upgrade_level;

	public int price;

	public bool bought;

	public string trainName;
	
	public TrainInfo () : this (0, 0, 0, string.Empty)
	{
		
	}

	public TrainInfo (float speed, float brakes, float capa, string name)
	{
		base_val = new Dictionary<UpgradeType, float>();
		base_val.Add(UpgradeType.Engine, speed);
		base_val.Add(UpgradeType.Brakes, brakes);
		base_val.Add(UpgradeType.Capacity, capa);

		upgrade_level = new Dictionary<UpgradeType, int>();
		upgrade_level.Add(UpgradeType.Engine, 0);
		upgrade_level.Add(UpgradeType.Brakes, 0);
		upgrade_level.Add(UpgradeType.Capacity, 0);

		trainName = name;
	}

	public string SaveInStr ()
	{
		// Output order is engine, brakes, capacity, bought, for example "2,0,1,True"; price and
		// name are left out.
		return string.Format("{0},{1},{2},{3}", 
			upgrade_level[UpgradeType.Engine],
			upgrade_level[UpgradeType.Brakes],
			upgrade_level[UpgradeType.Capacity],
			bought
			);
	}

	public void LoadFromStr (string str)
	{
		// Expects the four fields in SaveInStr's order; int.Parse and bool.Parse throw on
		// malformed text.
		string[] sp = str.Split(',');

		upgrade_level[UpgradeType.Engine] = int.Parse(sp[0]);
		upgrade_level[UpgradeType.Brakes] = int.Parse(sp[1]);
		upgrade_level[UpgradeType.Capacity] = int.Parse(sp[2]);
		bought = bool.Parse (sp[3]);
	}
}
