/*
 * Tracks the player's tutorial step as an integer and turns it into a task object. NextTask and
 * SetTaskIndex change the step and rebuild the task at once, while GetCurrentTask builds it
 * lazily. Steps 1 to 6 each map to one tutorial, and any other step yields no task. Only the step
 * number is serialized, so after loading the task is rebuilt from it on demand. EndTutorial sets
 * up the starting area and saves at step 2.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.serialize;
using meldenex.tasks.quests;
using meldenex.tasks.task;

namespace meldenex.tasks.mode
{
    public class StoryMode : ISerializable, ITaskProvider
    {
        /// <summary>
        /// Set to 1 by the constructor, so the 0 initializer is never seen. Deserialize overwrites
        /// it when a saved level exists.
        /// </summary>
        public int index = 0;
        /// <summary>
        /// Null until first requested and again after step 6. Past the last step, GetCurrentTask
        /// therefore retries the build and logs a start on every call.
        /// </summary>
        public TaskBase current;

        TaskControl control;

        public StoryMode(TaskControl control)
        {
            this.control = control;
            index = 1;
        }

        Map map { get { return GameControl.game.map; } }

        public void NextTask()
        {
            index++;
            LoadCurrentTask();
        }

        public void SetTaskIndex(int index)
        {
            this.index = index;
            LoadCurrentTask();
        }

        public TaskBase GetCurrentTask()
        {
            if (current == null) LoadCurrentTask();
            return current;
        }

        public void LoadCurrentTask()
        {
            // The start is logged with the step number even when no task exists for it.
            control.LogTaskStart(index.ToString());

            switch (index)
            {
                case 1:
                    // Starting step 1 clears the tech tree flag.
                    ObscuredPrefs.SetBool(Fields.TechTree, false);
                    current = new Tutorial(control);
                    break;
                case 2:
                    current = new CityTutorial(control);
                    break;
                case 3:
                    current = new TrainTutorial(control);
                    break;
                case 4:
                    current = new ExtractorTutorial(control);
                    break;
                case 5:
                    current = new FactoryTutorial(control);
                    break;
                case 6:
                    current = new TechTutorial(control);
                    break;
                default:
                    current = null;
                    break;
            }
        }

        void OnTileSelected(Tile tile)
        {
            if (tile.hasBuilding && tile.building.type == BuildingType.Metropolis)
            {
                new CityTutorial(control).Activate();
                ObscuredPrefs.SetBool(Fields.Metropolis, true);
                GameControl.game.touchCamera.tileSelected -= OnTileSelected;
            }
        }

        public void EndTutorial(bool exloreArea = true)
        {
            var area = map.GetArea(0, 0);
            // The city's request uses the resource of tile (2, -1) with quantity 100. The three
            // tiles then get friendliness 1, each updated right after its change and before the
            // area is told.
            area.metropolis.SetTask(true, map.GetTile(2, -1).resource.type, 100);
            area.metropolis.friendliness = 2;
            GameControl.game.map.GetTile(2, 1).friendlinessLevel = 1;
            GameControl.game.map.GetTile(2, 1).OnTileUpdate();
            GameControl.game.map.GetTile(1, 1).friendlinessLevel = 1;
            GameControl.game.map.GetTile(1, 1).OnTileUpdate();
            GameControl.game.map.GetTile(0, 1).friendlinessLevel = 1;
            GameControl.game.map.GetTile(0, 1).OnTileUpdate();
            area.FriendlinessChanged();
            GameControl.game.RefreshMap();
            // Index and current are reset before the save and before asking the game to load the
            // current task, so the save holds step 2 and that call rebuilds from it.
            index = 2;
            current = null;
            GameControl.game.Save();

            GameControl.game.LoadCurrentTask();
        }

        MapTask CreateAreaTask(MapTaskType mapTaskType)
        {
            return new MapTask(mapTaskType, control);
        }

        #region serialization

        /// <summary>
        /// Only the step is stored; current is rebuilt from it.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add(Fields.Level, index);
            return data;
        }

        public void Deserialize(Dictionary<string, object> data)
        {
            object obj = null;
            // Convert.ToInt32 accepts the boxed number whatever numeric type the reader produced.
            // With no Level key the step stays as it was.
            if (data.TryGetValue(Fields.Level, out obj))
                index = Convert.ToInt32(obj);
        }

        #endregion
    }
}
