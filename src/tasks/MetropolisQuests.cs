/*
 * Fills a city request task from the current map's quest table, scaling the quantity and pricing
 * its cash and XP rewards.
 */
using System;
using UnityEngine;
using meldenex.assets;
using meldenex.assets.values;
using meldenex.data;
using meldenex.tasks.task;

namespace meldenex.tasks
{
    public class MetropolisQuests
    {
        public const int REWARDMULTIPLIER = 150;

        public TaskControl control;

        public MetropolisQuests(TaskControl control){ this.control = control; }

        /// <summary>
        /// Reuses the caller's task and creates one when the ref is null. With no quest entry only
        /// the resource type changes, leaving the earlier title, quantity and rewards; a NULL type
        /// gets zero rewards. Quantity is truncated, so 100 times 1.5 gives 150.
        /// </summary>
        public MetropolisTask GetMetropolisTask(ref MetropolisTask task, int level, float quantityMod, MapValues mapValues, ResourceType taskType = ResourceType.NULL)
        {
            if (task == null)
                task = new MetropolisTask(control);
            
            QuestEntry quest = mapValues.questValues.GetEntry(taskType);
            task.resourceType = taskType;

            if (quest != null)
            {
                task.title = quest.title;
                task.quantity = (long)(quest.quantity * quantityMod);
                if (task.resourceType != ResourceType.NULL)
                {
                    task.cashReward = CalculateReward(mapValues.techValues.resources[taskType].baseValue, taskType, task.quantity);
                    task.xpReward = CalculateXP(level);
                }else{
                    task.cashReward = 0;
                    task.xpReward = 0;
                }
            }
            return task;
        }
        public long CalculateXP(int level)
        {
            // Levels of zero or below are priced as level 1.
            if (level <= 0) level = 1;
            return Convert.ToInt64(Values.CalculateMultiplier(1.01f, 250, level));
        }
        public double CalculateReward(double baseValue, ResourceType type, long quantity)
        {
            // Example: a base value of 2 and a quantity of 150 give 2 * 150 * 150 = 45000.
            return baseValue * quantity * REWARDMULTIPLIER;
        }
    }
}
