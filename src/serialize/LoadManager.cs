/*
 * Restores a saved game from a dictionary of sections, applying each one only if its key is
 * present. Stats are loaded first, then the Earth and Mars maps, then task state. The order
 * matters because the task mode is read from gameData.mapType, which the stats section sets.
 */
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.ui;

namespace meldenex.serialize
{
    public class LoadManager
    {
        public static float VER = 0.56f;

        static public void Load(Dictionary<string, object> data)
        {
            GameControl game = GameControl.game;
            object obj;

            if (data.TryGetValue(Fields.Stats, out obj))
            {
                game.gameData.Deserialize(obj as Dictionary<string, object>);
            }

            if (data.TryGetValue(Fields.Earth, out obj))
            {
                // Each map is rebuilt with a random int seed from 0 to 10,000,000 and made current
                // via SetMap, before its saved contents are deserialized into it.
                game.maps[MapAreaType.Earth] = new StoryMap((int)(Random.value * 10000000), MapAreaType.Earth);
                game.SetMap(MapAreaType.Earth,false);
                game.maps[MapAreaType.Earth].Deserialize(obj as Dictionary<string, object>);
            }

            if (data.TryGetValue(Fields.Mars, out obj))
            {
                game.maps[MapAreaType.Mars] = new StoryMap((int)(Random.value * 10000000), MapAreaType.Mars);
                game.SetMap(MapAreaType.Mars,false);
                game.maps[MapAreaType.Mars].Deserialize(obj as Dictionary<string, object>);
                
            }

            if (data.TryGetValue(Fields.TaskMode, out obj))
            {
                game.taskControl.SetMode(game.gameData.mapType);
                game.taskControl.Deserialize(obj as Dictionary<string, object>);
            }


        }

    }
}
