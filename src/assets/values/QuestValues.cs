/*
 * Loads quest texts for each resource type from a CSV asset and picks random resource types for
 * quests by level. Awake fills the quests dictionary through ParseResource and then adds a NULL
 * entry that is shown when all quests are complete. GetRandomTypeBasedOnLevel keeps calling
 * GetRandomTypeBasedOnTechLevel, lowering the level each time that call returns NULL. The class
 * also gives the XP needed for a level and upgrade times by level.
 */
using System.Collections.Generic;
using UnityEngine;
using fgCSV = fgCSVReader;
using Resource = meldenex.resources.Resource;
using meldenex.data;
using meldenex.control;

namespace meldenex.assets.values
{
	/// <summary>
	/// Immutable once built; it holds one CSV row's quantity and the two titles.
	/// </summary>
	public class QuestEntry
	{
		int _quantity;
		string _title;
		string _shortTitle;

		public QuestEntry(int quantity, string title, string shortTitle)
		{
			this._quantity = quantity;
			this._title = title;
			this._shortTitle = shortTitle;
		}

		public int quantity
		{
	        get { return this._quantity; }
	    }

		public string title
		{
            get { return this._title; }
		}

		public string shortTitle
		{
            get { return this._shortTitle; }
		}
	}
	
	public class QuestValues : MonoBehaviour
	{
	    System.Type enumType = typeof(ResourceType);
		public TextAsset questData;
		Dictionary<ResourceType, QuestEntry> quests;

		
        int LevelXP = 1000;
        /// <summary>
        /// Eleven entries for levels 0 to 10; GetUpgradeTime returns the last one for any higher
        /// level.
        /// </summary>
        int[] UpgradeTime = new int[]{0, 15, 30, 60, 300, 1200, 5400, 7200, 10800, 18000, 43200};//11 levels

		void Awake()
		{
			Debug.Log("Creating Quest values");
			this.quests = new Dictionary<ResourceType, QuestEntry>();
			fgCSV.LoadFromString(questData.text, ParseResource);
			// Added after parsing, so it replaces any NULL row in the CSV.
			quests[ResourceType.NULL] = new QuestEntry(1, "Quests complete, unlock a new area to get a new set of quests!", "Quests Complete");
		}
		
        public ResourceType GetRandomTypeBasedOnLevel(MapValues mapValues, int level, MetropolisQuestsType questsType, ResourceType previousTaskType = ResourceType.NULL)
        {
            ResourceType resource = ResourceType.NULL;

            // Makes sure at least one resource is unlocked before picking.
            if (mapValues.unlockedResourcesCount == 0)
            {
                mapValues.UpdateUnlocked(1);
            }

            // Each NULL result lowers the level by one and tries again, so the search falls back
            // to easier levels.
            do
            {
                resource = GetRandomTypeBasedOnTechLevel(mapValues, level, questsType, previousTaskType);
                if (resource == ResourceType.NULL)
                {
                    level -= 1;
                }
            }
            while (resource == ResourceType.NULL);

            return resource;
        }

        public ResourceType GetRandomTypeBasedOnTechLevel(MapValues mapValues, int level, MetropolisQuestsType questsType, ResourceType previousTaskType = ResourceType.NULL)
        {
            // Starting quests take the fixed starting list while the level is still inside it.
            if(questsType == MetropolisQuestsType.Starting && mapValues.startingQuests.Count > level)
                return mapValues.startingQuests[level];

            List<int> availablelevelsForMetropolis = mapValues.questsLevels[questsType];
            int maxAvailablelevelsForMetropolis = availablelevelsForMetropolis.Count;

            // The level wraps around the available levels: with 5 levels, level 7 gives index 2. A
            // negative level gives a negative remainder, which the clamp raises to 0.
            level = availablelevelsForMetropolis[Mathf.Clamp(level % maxAvailablelevelsForMetropolis, 0, maxAvailablelevelsForMetropolis - 1 )];

            List<ResourceType> levelList = mapValues.craftedLevels[level];
            ResourceType type = ResourceType.NULL;

            // Up to 10 random draws to find a suitable type.
            int iterations = 10;
            if (levelList.Count > 1)
            {
                bool suitable = true;
                do
                {
                    type = levelList[UnityEngine.Random.Range(0, levelList.Count)];
                    iterations--;

                    // A draw is suitable when the type is raw or unlocked, differs from the
                    // previous task, and costs less than ten times the session cash.
                    suitable = (mapValues.rawMaterials.Contains(type) || mapValues.IsUnlocked(type)) &&
                            type != previousTaskType &&
                            mapValues.techValues.resources[type].baseCost < GameControl.game.map.cashSession * 10d;
                }
                while (!suitable && iterations > 0);
            }
            else
            {
                // A single-entry list skips the draws; with -1 below, that entry is kept only if
                // it is unlocked.
                iterations = -1;
                type = levelList[0];
            }

            // iterations reaches 0 whenever the tenth draw is used, even if that draw was
            // suitable. Such a draw is then kept only if it is unlocked.
            if (iterations <= 0 && !mapValues.IsUnlocked(type))
                type = ResourceType.NULL;;

            return type;
        }

		public QuestEntry GetEntry(ResourceType type)
		{
			return this.quests[type];
		}

		public long GetRequiredXP (int level)
		{
			return (long)Values.CalculateValue(LevelXP, 1.15f, level);
		}

		public int GetUpgradeTime (int level)
		{
			if (level < 11)
				return UpgradeTime [level];
			else
				return UpgradeTime [10];
		}
		
		void ParseResource(int line_index, List<string> line)
		{
            // Columns are type name, quantity, title and short title; Enum.Parse throws on a name
            // that is not in ResourceType.
            ResourceType? resourceType = (ResourceType)System.Enum.Parse(enumType, line[0]);
            if (resourceType.HasValue)
            {
                this.quests[resourceType.Value] = new QuestEntry(int.Parse(line[1]), line[2], line[3]);
            }
        }
	}
}
