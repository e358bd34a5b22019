/*
 * Track tile that also keeps the list of trains assigned to it. AddTrain and RemoveTrain keep
 * numTrains equal to the list size, and UpdateValues refreshes each listed train.
 */
using System;
using System.Collections.Generic;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry.transport;
using meldenex.serialize;


namespace meldenex.industry
{
    public class TrainStation : TrainTracks
    {
        #region Fields
        public List<Train> trains;
        /// <summary>
        /// Mirror of trains.Count, updated by AddTrain and RemoveTrain; UpdateValues loops up to
        /// it.
        /// </summary>
        public int numTrains;
        #endregion

        
        #region Main methods
        
        public TrainStation(Tile tile) : base(tile)
        {
            trains = new List<Train>();
            type = BuildingType.Station;
            
            numTrains = 0;
            name = "Station" + id;
            
            // No trains are listed yet, so this call does nothing at construction.
            UpdateValues();
        }
        #endregion
        
        #region Update methods
        public override void UpdateValues()
        {
            for (int i = 0; i < numTrains; i++)
            {
                trains[i].UpdateValues();
            }
        }
        #endregion
        
        #region Action methods

        public void AddTrain(Train train)
        {
            // Adding a train that is already listed is ignored.
            if (!trains.Contains(train))
            {
                trains.Add(train);
                numTrains = trains.Count;
            }
        }
        
        public void RemoveTrain(Train train)
        {
            if (trains.Contains(train))
            {
                trains.Remove(train);
                numTrains = trains.Count;
            }
        }
        #endregion

        
    }
}
