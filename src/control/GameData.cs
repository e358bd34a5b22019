/*
 * Holds one save's player state: crystals, tech points, the TV boost timer and gold multiplier,
 * map type and area, per-area drill counts and two display toggles. It converts that state to and
 * from a string-keyed dictionary. The drill accessors act on the current mapArea, so callers set
 * the area before reading or changing counts. Serialize and Deserialize both read the raw material
 * lists from GameControl.game.values, so those must be loaded before either runs. Deserialize
 * overwrites only the fields whose keys are present, then rebuilds the TV boost flag and gold
 * multiplier from the saved boost time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.data;
using meldenex.serialize;

using CodeStage.AntiCheat.ObscuredTypes;

using Random = UnityEngine.Random;

namespace meldenex.control
{
    public class GameData : ISerializable
    {
        public const int Max_Seconds = 43200;

        /// <summary>
        /// Kept as an ObscuredDouble in memory and written to the save as a plain double.
        /// </summary>
        public ObscuredDouble techPoints = new ObscuredDouble();
		
		/// <summary>
		/// Remaining TV boost time, counted down by DecreaseTVBoost in the same unit as its
		/// argument; while it is above zero, tvBoost is true and boostGoldMultiplier is 2.
		/// </summary>
		public double boostTVTime;
		/// <summary>
		/// Starts at 1; GameSparksControl sets it to one more than the number of PB goods the
		/// account owns.
		/// </summary>
		public int	boostMultiplier;
		public int 	boostGoldMultiplier;
		public ObscuredInt crystals = new ObscuredInt();
		public DateTime	startTimeStamp;
		public Rect mapBounds = new Rect();
		public MapType mapType;
		public MapAreaType mapArea;
		public MapAreaType maxMapArea;
		
		/// <summary>
		/// Outer key is the map area, inner key the resource type. The constructor creates only the
		/// Earth and Mars entries, so for any other area GetDrills reads 0 and AddDrill and
		/// UseDrill do nothing.
		/// </summary>
		public Dictionary<MapAreaType, Dictionary<ResourceType, int>> drills = null;
		public bool tvBoost;
		public int cola;
		/// <summary>
		/// Left at default(DateTime) until set; Serialize writes it only when it differs from that
		/// default.
		/// </summary>
		public DateTime lastPauseTime;
		
		public bool showIcons;
		public bool showNumbers;

		/// <summary>
		/// Defaults for a new game. Deserialize falls back to different defaults for a missing map
		/// type.
		/// </summary>
		public GameData () 
        {
			startTimeStamp = DateTime.Now;
			mapType = MapType.Story;
			maxMapArea = MapAreaType.Earth;
			
			drills = new Dictionary<MapAreaType, Dictionary<ResourceType, int>>();
			drills[MapAreaType.Earth] = new Dictionary<ResourceType, int>();
			drills[MapAreaType.Mars] = new Dictionary<ResourceType, int>();
			
			boostMultiplier = 1;
			boostGoldMultiplier = 1;

			showIcons = true;
			showNumbers = false;
		}

		/// <summary>
		/// Clamped at zero, so 5 crystals reduced by 8 gives 0, not -3.
		/// </summary>
		public void ReduceCrystals(int value)
        {
			crystals = Mathf.Max (0, crystals - value);
		}

        /// <summary>
        /// Extends the timer rather than replacing it, so 60 plus 60 leaves 120 remaining.
        /// </summary>
        public void AddTVBoost(double amount)
        {
            boostTVTime += amount;
            tvBoost = true;
            boostGoldMultiplier = 2;
        }

        /// <summary>
        /// Overshoot is clamped. With 10 remaining and 15 passed, the time goes to -5 and is then
        /// reset to 0, with the flag cleared and the gold multiplier back to 1.
        /// </summary>
        public void DecreaseTVBoost(double seconds)
        {
            boostTVTime -= seconds;
            if (boostTVTime <= 0) {
                tvBoost = false;
                boostTVTime = 0;
                boostGoldMultiplier = 1;
            }
        }

        /// <summary>
        /// Whole seconds since startTimeStamp, truncated. A timestamp still at DateTime.MinValue,
        /// the default, yields 0.
        /// </summary>
        public long PlaySeconds()
        {
            long seconds = 0;
            if (startTimeStamp > DateTime.MinValue && startTimeStamp < DateTime.MaxValue) {
                seconds = (long)DateTime.Now.Subtract(startTimeStamp).TotalSeconds;
            }
            return seconds;
        }

        public int GetDrills(ResourceType type)
        {
            if (drills.ContainsKey(mapArea) && drills[mapArea].ContainsKey(type)) {
                return drills[mapArea][type];
            } else {
                return 0;
            }
        }

        /// <summary>
        /// A resource type with no count yet starts at 1.
        /// </summary>
        public void AddDrill(ResourceType type)
        {
            if (drills.ContainsKey(mapArea)) {
                if (drills[mapArea].ContainsKey(type)) {
                    drills[mapArea][type]++;
                } else {
                    drills[mapArea][type] = 1;
                }
            }
        }

        /// <summary>
        /// The count never drops below 0, and a resource type with no count gets an explicit 0
        /// entry.
        /// </summary>
        public void UseDrill(ResourceType type)
        {
            if (drills.ContainsKey(mapArea)) {
                if (drills[mapArea].ContainsKey(type)) {
                    drills[mapArea][type] = Mathf.Max(0, drills[mapArea][type] - 1);
                } else {
                    drills[mapArea][type] = 0;
                }
            }
        }
		
		#region serialize
		public Dictionary<string, object> Serialize ()
        {
            Dictionary<string,object> data = new Dictionary<string, object>();

			// Ticks are written as text and read back with Convert.ToInt64 in Deserialize.
			data[Fields.StartTimeStamp] = startTimeStamp.Ticks.ToString();
			data[Fields.Crystals] = (int)crystals;
			data[Fields.BoostTime] = boostTVTime;
			data[Fields.BoostMultiplier] = boostMultiplier;
			data[Fields.MapType] = (int)mapType;
			data[Fields.MapArea] = (int)mapArea;
			data[Fields.MaxMapArea] = (int)maxMapArea;
			data[Fields.TechPoints] = (double)techPoints;
			data[Fields.ShowIcons] = showIcons;
			data[Fields.ShowNumbers] = showNumbers;

			if (lastPauseTime != default(DateTime)) {
				data[Fields.LastTimeStamp] = lastPauseTime.Ticks.ToString();
			}
			
			// Only resource types in each area's rawMaterials list are written, so counts for
			// other types are not saved.
			data[Fields.Earth] = SerializeDrills (drills[MapAreaType.Earth], GameControl.game.values.earthValues.rawMaterials);
			data[Fields.Mars] = SerializeDrills (drills[MapAreaType.Mars], GameControl.game.values.marsValues.rawMaterials);
			
			return data;
		}
		
		private Dictionary<int, int> SerializeDrills (Dictionary<ResourceType, int> drills, List<ResourceType> rawResources)
        {
            Dictionary<int,int> serDrills = new Dictionary<int, int>();
            // Keys are the enum's int values. A type with no count in the area's dictionary is
            // left out rather than written as 0.
            for (int i = rawResources.Count - 1; i >= 0; i--) {
                if (drills.ContainsKey(rawResources[i])) {
                    serDrills[(int)rawResources[i]] = drills[rawResources[i]];
                }
            }
			return serDrills;
		}
		
		/// <summary>
		/// Keys are looked up by the int enum value as text, the form the int keys written by
		/// SerializeDrills take in the saved JSON.
		/// </summary>
		private void DeserializeDrills (Dictionary<string, object> objs, Dictionary<ResourceType, int> drills, List<ResourceType>rawResources)
        {
            // A resource type missing from the saved data keeps its current count, and saved keys
            // for types outside rawResources are ignored.
            for (int i = rawResources.Count - 1; i >= 0; i--) {
                if (objs.ContainsKey(((int)rawResources[i]).ToString())) {
                    drills[rawResources[i]] = Convert.ToInt32(objs[((int)rawResources[i]).ToString() ]);
                }
            }
		}

		/// <summary>
		/// Each field is assigned only when its key is present, so missing keys keep the
		/// constructor values. The exceptions are mapType, which becomes Unlimited, and mapArea,
		/// which becomes Earth.
		/// </summary>
		public void Deserialize (Dictionary<string, object> data)
        {
            object obj = null;

			if (data.TryGetValue (Fields.StartTimeStamp, out obj)) {
				startTimeStamp = new DateTime(Convert.ToInt64(obj));
			}
			
			if (data.TryGetValue (Fields.Crystals, out obj)) {
				crystals = Convert.ToInt32(obj);
			}
			
			if (data.TryGetValue (Fields.BoostTime, out obj)) {
				boostTVTime = Convert.ToDouble(obj);
			}
			
			if (data.TryGetValue (Fields.BoostMultiplier, out obj)) {
				boostMultiplier = Convert.ToInt32(obj);
			}

			if (data.TryGetValue (Fields.MapType, out obj)) {
				mapType = (MapType)Convert.ToInt32(obj);
			} else {
				mapType = MapType.Unlimited;
			}

			if (data.TryGetValue (Fields.MapArea, out obj)) {
				mapArea = (MapAreaType)Convert.ToInt32(obj);
			} else {
				mapArea = MapAreaType.Earth;
			}

			if (data.TryGetValue (Fields.MaxMapArea, out obj)) {
				maxMapArea = (MapAreaType)Convert.ToInt32(obj);
			}
			
			if (data.TryGetValue (Fields.TechPoints, out obj)) {
				techPoints = Convert.ToDouble(obj);
			}
			
			if (data.TryGetValue (Fields.ShowIcons, out obj)) {
				showIcons = Convert.ToBoolean(obj);
			}
			
			if (data.TryGetValue (Fields.ShowNumbers, out obj)) {
				showNumbers = Convert.ToBoolean(obj);
			}
			
			if (data.TryGetValue (Fields.Earth, out obj)) {
				DeserializeDrills (obj as Dictionary<string, object>, drills[MapAreaType.Earth], GameControl.game.values.earthValues.rawMaterials);
			}
			
			if (data.TryGetValue (Fields.Mars, out obj)) {
				DeserializeDrills (obj as Dictionary<string, object>, drills[MapAreaType.Mars], GameControl.game.values.marsValues.rawMaterials);
			}
			
			if (data.TryGetValue (Fields.LastTimeStamp, out obj)) {
				lastPauseTime = new DateTime(Convert.ToInt64(obj));
			}
			
			// tvBoost and the gold multiplier it doubles are not saved; they are rebuilt from the
			// remaining boost time.
			tvBoost = boostTVTime > 0;
			boostGoldMultiplier = tvBoost ? 2 : 1;
		}
		#endregion
	}
}
