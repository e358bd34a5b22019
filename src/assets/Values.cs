/*
 * Holds price and limit tuning and turns it into costs per level. Most costs are a base cost
 * scaled by CalculateMultiplier, a geometric series. Storage and train upgrades read fixed tables
 * for their first levels and switch to the series past the table's end. It also gives fixed cola
 * prices per booster, hands map values to MapValues, and names the area that follows Earth.
 */
using System;
using UnityEngine;
using meldenex.assets.values;
using meldenex.data;
using meldenex.resources;


namespace meldenex.assets
{
	public class Values : MonoBehaviour
	{
		public meldenex.assets.values.EarthValues earthValues;
		public meldenex.assets.values.MarsValues marsValues;
		public meldenex.assets.values.UIReplace uireplace;
		public meldenex.assets.values.CommonGraphicAssets commonGraphicAssets;

		public IGraphicAssets graphicAssets;
		public IIconAssets resourceIcons;

		public float AreaBoostPerLevel = 0.1f;

		public float TechBoostPerLevel = 0.15f;

		/// <summary>
		/// The tables are indexed by level: storage covers levels 0 to 5 and trains 0 to 6, and
		/// past these the getters below extrapolate from the last entry.
		/// </summary>
		public int[] storageUpdateCost = new[] { 0, 10000, 18000, 320000, 1000000, 20000000 };
		public int[] storageUpdateLimits = new[] { 0, 500, 1000, 2000, 5000, 20000 };
		public int[] trainUpdateCost = new[] { 0, 5000, 15000, 100000, 1000000, 20000000, 500000000 };
		public int[] trainUpdateLimits = new[] { 0, 100, 320, 1000, 3500, 7700, 10000 };
		public int TechBoostCost = 100;
		public int TechColonistsAmount = 10;
		public int TechGoldCost = 150;
		public int TechKeyCost = 1000;
		public int TechColonistsCost = 200;
		public int TechBaseCost = 100;
		public int TracksBaseCost = 100;
		public int StationBaseCost = 5000;
		public int TrainBaseCost = 10000;
		public long WarehouseBaseCost = 2000000000;
		public long FabricatorBaseCost = 1223000000000000;
		public double LauncherBaseCost = 1223000000000000;

		#region RESOURCE COSTS

		/// <summary>
		/// A single step from level works out to baseCost * multiplier^(level+1), so level 0
		/// already costs baseCost times the multiplier.
		/// </summary>
		public static double CalculateValue(double baseCost, float baseCostMultiplier, long level)
		{
			return CalculateValueBulk(baseCost, baseCostMultiplier, 1, level);
		}

		public static double CalculateValueBulk(double baseCost, float baseCostMultiplier, long amountToPurchase,
			long currentLevel)
		{
			return baseCost * CalculateMultiplier(baseCostMultiplier, amountToPurchase, currentLevel);
		}

		/// <summary>
		/// Sums x^k for k from currentLevel+1 to currentLevel+amountToPurchase, the cost of buying
		/// that many levels in a row. With x = 2, level 1 and 2 to buy, this gives 2 * 2 * 3 / 1 =
		/// 12 = 4 + 8. A multiplier of exactly 1 makes this 0/0, which is NaN.
		/// </summary>
		public static double CalculateMultiplier(float baseCostMultiplier, long amountToPurchase, long currentLevel)
		{
			return baseCostMultiplier *                                               // a*
			       (Math.Pow(baseCostMultiplier, currentLevel) *                      // x^m
			        (Math.Pow(baseCostMultiplier, amountToPurchase) - 1)) /           // (x^n - 1)
			       (baseCostMultiplier - 1);                                          // (a - 1)
		}

		/// <summary>
		/// The level is doubled, so each extractor level moves two steps of 1.29; level 1 costs
		/// baseCost * 1.29^3.
		/// </summary>
		public double GetExtractorBaseCost(double baseCost, int level)
		{
			return CalculateValue(baseCost, 1.29f, level * 2);
		}

		// gets the base cost of tracks with the level
		public double GetTracksBaseCost(int level)
		{
			return CalculateValue(TracksBaseCost, 1.11f, level);
		}

		// gets the base cost of stations with the level
		public double GetStationBaseCost(int level)
		{
			return CalculateValue(StationBaseCost, 1.21f, level);
		}

		// gets the base cost of trains with the level
		public double GetTrainBaseCost(int level)
		{
			return CalculateValue(TrainBaseCost, 1.31f, level);
		}

		public double GetKeyBaseCost(int level)
		{
			return CalculateValue(TechKeyCost, 3.31f, level);
		}

		public double GetWarehouseBaseCost(int level)
		{
			return CalculateValue(WarehouseBaseCost, 4.44f, level);
		}

		public double GetFabricatorBaseCost(int level)
		{
			return CalculateValue(FabricatorBaseCost, 12.23f, level);

		}

		public double GetLaunchPadBaseCost(int level)
		{
			return CalculateValue(LauncherBaseCost, 25.23f, level);
		}

		#region TECH COSTS

		public double GetTechGoldExchange(long amountToPurchase, long currentLevel)
		{
			return CalculateValueBulk(TechBoostCost, 1.11f, amountToPurchase, currentLevel);
		}

		public double GetStorageUpdateCost(long amountToPurchase, long currentLevel)
		{
			var destinationLevel = currentLevel + amountToPurchase;
			
			// Below level 6 the price is the single table entry at the destination level, whatever
			// amountToPurchase is. Past it the series starts from the level-5 price: at current
			// level 5, buying 1 costs 1,000,000 * 1.16^6, about 2.44 million.
			if (destinationLevel < 6)
				return storageUpdateCost[destinationLevel];

			// use multiplier instead
			return CalculateValueBulk(storageUpdateCost[5], 1.16f, amountToPurchase,
				currentLevel);
		}

		public long GetStorageLimit(long level)
		{
			// Past the table the limit grows linearly, 20000 per level with the default table, so
			// level 6 gives 120000.
			if (level < 6)
				return storageUpdateLimits[level];

			// use multiplier instead
			return storageUpdateLimits[5] * level;
		}

		public double GetTrainUpdateCost(long amountToPurchase, long currentLevel)
		{
			var destinationLevel = currentLevel + amountToPurchase;
			
			// Uses the same split as storage, with levels 0 to 6 in the table and the level-6
			// price as the base of the series.
			if (destinationLevel < 7)
				return trainUpdateCost[destinationLevel];

			// use multiplier instead
			return CalculateValueBulk(trainUpdateCost[6], 1.16f, amountToPurchase, currentLevel);
		}

		public long GetTrainLimit(int level)
		{
			// Past level 6 the limit is trainUpdateLimits[6] times the level, which is 70000 at
			// level 7 with the defaults.
			if (level < 7)
				return trainUpdateLimits[level];

			// use multiplier instead
			return trainUpdateLimits[6] * level;
		}

		public double GetTechCost(int amountToPurchase, int currentLevel)
		{
			return CalculateValueBulk(TechBaseCost, 1.79f, amountToPurchase, currentLevel);
		}
		#endregion

		#endregion

		#region COLA RELATED COSTS
		public int GetColaPrice(BoosterType booster)
		{
			// Any booster not listed here costs 0.
			switch (booster)
			{
				case BoosterType.InstaReplenish:
					return 5;
				case BoosterType.TimeCrystals2:
					return 10;
				case BoosterType.TimeCrystals24:
					return 90;
				case BoosterType.DoubleProduction4:
					return 20;
				case BoosterType.DoubleProduction24:
					return 100;
				case BoosterType.ChangeTile:
					return 150;
				case BoosterType.ResetKeep:
					return 200;
				case BoosterType.ProductionBoost:
					return 20;
				case BoosterType.Coins1:
					return 20;
				case BoosterType.Coins2:
					return 50;
				case BoosterType.Coins3:
					return 100;
				default:
					return 0;
			}
		}
		#endregion

		public void SetValues(meldenex.assets.values.MapValues mapValues, bool graphics = true)
		{
			// MapValues applies itself to these values first, and only then is UpdateAvailable
			// called with ResourceType.NULL.
			mapValues.Apply(this, graphics);
			mapValues.UpdateAvailable(ResourceType.NULL);
		}

		public MapAreaType NextMapType(MapAreaType mapArea)
		{
			// Only Earth has a successor, Mars, and every other area, Mars included, maps to None.
			switch (mapArea)
			{
				case MapAreaType.Earth:
					return MapAreaType.Mars;
			}

			return MapAreaType.None;
		}
	}
}
