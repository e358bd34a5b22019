/*
 * Writes the whole game state to ObscuredPrefs and rebuilds it on load. Save gathers map, stats
 * and task-mode data plus two version markers into a dictionary, encodes it as JSON,
 * LZF-compresses it and stores the bytes, while SaveString keeps a Base64 copy of them. LoadData
 * takes bytes either from prefs or from such a Base64 string. It tries the JSON reader first and
 * ProcessBytesFS second, then picks a loader from the two version numbers. Once a dictionary is
 * read, a failing loader is logged and LoadManager.Load is tried; if that also fails, a new game
 * starts.
 */
using System;
using UnityEngine;
using System.Text;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using meldenex.data;
using meldenex.tasks;
using meldenex.control;
using meldenex.data.location;
using System.Collections.Generic;
using meldenex.utils;

namespace meldenex.serialize
{
    public class SaveLoadManager
    {
        /// <summary>
        /// Holds the JSON text during Save and then the Base64 of the compressed bytes, which is
        /// the form LoadFromString takes back.
        /// </summary>
        public static string SaveString = string.Empty;

        /// <summary>
        /// A loader version of 0 means the save carried no loader-version field, and such saves
        /// load only when their save version is 0.59. Any other loader version must equal
        /// LoadManager.VER exactly.
        /// </summary>
        static bool IsVersionCombatible(float version, float loaderversion)
        {
            if (loaderversion == 0) //Uses old save system.
            {
                if (version == 0.59f) //can still load
                    return true;
                else
                    return false;
            }
            else
                return loaderversion == LoadManager.VER;
        }

        /// <summary>
        /// True only when both the compressed map bytes and the version float are stored.
        /// </summary>
        public static bool hasSaved { get { return ObscuredPrefs.HasKey(Fields.Map) && ObscuredPrefs.HasKey(Fields.Version); } }


        public static void Save()
        {
            var game = GameControl.game;
            Dictionary<string, object> data = new Dictionary<string, object>();

            // Earth is always written, with no check that it exists, while Mars is written only
            // when that map is present.
            data.Add(Fields.Earth, game.maps[MapAreaType.Earth].Serialize());

            if(game.maps.ContainsKey(MapAreaType.Mars))
                data.Add(Fields.Mars, game.maps[MapAreaType.Mars].Serialize());

            data.Add(Fields.Stats, game.gameData.Serialize());
            data.Add(Fields.TaskMode, game.taskControl.Serialize());
            // The same 0.59 is also stored on its own in prefs below, and LoadData reads that
            // value when a dictionary lacks it.
            data.Add(Fields.Version, 0.59f);
            data.Add(Fields.LoaderVersion, LoadManager.VER);

            SaveString = Tiny.Json.Encode(data, false);
            byte[] saveFile = LZF_Compress.Compress(Encoding.ASCII.GetBytes(SaveString));
            SaveString = System.Convert.ToBase64String(saveFile);
            // The prefs hold the raw compressed bytes; only SaveString is Base64.
            ObscuredPrefs.SetByteArray(Fields.Map, saveFile);
            ObscuredPrefs.SetFloat(Fields.Version, 0.59f);
            // Cash and play seconds are kept as separate keys, so they can be read without
            // decoding the save.
            ObscuredPrefs.SetString(Fields.Cash, Formater.FormatNumber(game.maps[MapAreaType.Earth].cash, true));
            ObscuredPrefs.SetLong(Fields.StartTimeStamp, game.gameData.PlaySeconds());
        }
        public static void Load() { LoadData(ObscuredPrefs.GetByteArray(Fields.Map)); }
        public static void LoadFromString(string sdata) { LoadData(System.Convert.FromBase64String(sdata)); }
        /// <summary>
        /// Any failure in the first try block sends the same bytes to the second reader. Each
        /// reader passes its dictionary on only when it has a Version entry.
        /// </summary>
        private static void LoadData(byte[] bdata)
        {
            Dictionary<string, object> cacheObject = null;
            object outObject;
            float saveVersion;
            float loaderVersion;
            try
            {
                cacheObject = ObjectLoader.ProcessBytesJSON(bdata);

                if (cacheObject == null)
                    throw new Exception("Probably old save file!");
                if (!cacheObject.ContainsKey(Fields.Version)) //Version only Saved in this so if it does not contain it, it is old.
                    throw new Exception("Probably old save file!");
                else
                {
                    // A Version value that is itself a dictionary with a "$type" key is rejected
                    // here, so that the second reader handles it.
                    var val = cacheObject[Fields.Version] as Dictionary<string, object>;

                    if (val != null && val.ContainsKey("$type")) //is FS save file
                    {
                        throw new Exception("Probably old save file!");
                    }
                }
                // The JSON reader returns numbers boxed as double, so they are unboxed as double
                // before narrowing to float. The prefs fallback is not reached because Version was
                // checked above. A missing loader version becomes 0, which is the old-system case
                // in IsVersionCombatible.
                saveVersion = cacheObject.TryGetValue(Fields.Version, out outObject) ? (float)(double)outObject : ObscuredPrefs.GetFloat(Fields.Version);
                loaderVersion = cacheObject.TryGetValue(Fields.LoaderVersion, out outObject) ? (float)(double)outObject : 0f;
            }
            catch (Exception)
            {
                try
                {
                    cacheObject = ObjectLoader.ProcessBytesFS(bdata);

                    if (cacheObject == null)
                        throw new Exception("Incompatible save file!");
                    if (!cacheObject.ContainsKey(Fields.Version))
                        throw new Exception("Incompatible save file!");

                    // This reader's values are unboxed straight to float.
                    saveVersion = cacheObject.TryGetValue(Fields.Version, out outObject) ? (float)outObject : ObscuredPrefs.GetFloat(Fields.Version);
                    loaderVersion = cacheObject.TryGetValue(Fields.LoaderVersion, out outObject) ? (float)outObject : 0f;
                }
                catch (Exception ex)
                {
                    // When both readers fail, the error is logged and the exception leaves
                    // LoadData, so the caller sees it and no new game starts.
                    GameControl.game.gameSparks.LogError(ex.Message, ex.StackTrace);
                    throw ex;
                }
            }

            try
            {
                if (IsVersionCombatible(saveVersion, loaderVersion) == true)
                    LoadManager.Load(cacheObject);
                else
                    switch (loaderVersion.ToString(CultureInfo.InvariantCulture))
                    {
                        case "0":
                            GameControl.game.NewGame();
                            break;
                        case "0.51":
                        case "0.52":
                        case "0.53":
                        case "0.54":
                            GameControl.game.NewGame();
                            break;
                        case "0.55":
                            LoadManager055.Load(cacheObject);
                            break;
                        // Unknown versions throw into the catch below, which still tries
                        // LoadManager.Load.
                        default:
                            throw new Exception("Invalid save data version!");
                    }
            }
            catch (Exception ex)
            {
                // A failure from the chosen loader, including the default case, is logged and the
                // current loader is tried on the same dictionary. A new game starts only if that
                // also throws.
                GameControl.game.gameSparks.LogError(ex.Message, ex.StackTrace);
                try
                {
                    LoadManager.Load(cacheObject);
                }
                catch (Exception x)
                {
                    GameControl.game.gameSparks.LogError(x.Message, x.StackTrace);
                    GameControl.game.NewGame();
                }
            }
            return;
        }
    }
}
