/*
 * Value type describing one load a train carries from a source building to a target: its type,
 * amount, the train and the destination tracks. Get takes a recycled instance from a static pool,
 * or makes a new one, and fills it from a train stop. Store clears an instance and returns it to
 * the pool.
 */
using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.data.location;
using meldenex.serialize;


namespace meldenex.industry.transport
{
    public struct Cargo : ISerializable
    {
        #region Fields
        public ResourceType type;
        public long amount;
        public Train train;
        public Building source;
        public Building target;
        public Tile targetTracks;
        public bool loading;
        #endregion


        #region Action methods
        /// <summary>
        /// Copies the stop's type, endpoints and destination tracks, and marks the cargo as
        /// loading.
        /// </summary>
        public void Setup(TrainStop trainStop, long amount, Train train)
        {
            this.amount = amount;
            this.train = train;
            
            type = trainStop.type;
            source = trainStop.source;
            targetTracks = trainStop.targetTracks;
            target = trainStop.target;
            loading = true;
        }
        
        /// <summary>
        /// Drops the references and the loading flag but keeps type and amount, which Setup
        /// overwrites on reuse.
        /// </summary>
        public void Clear()
        {
            train = null;
            source = null;
            targetTracks = null;
            target = null;
            loading = false;
        }
        #endregion
        
        #region Serialization methods

        /// <summary>
        /// Saves the destination tracks, source and target by id, so all three must be set when
        /// this runs.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add(Fields.Type, (int) type);
            data.Add(Fields.Value, amount);
            data.Add(Fields.Loading, loading);
            data.Add(Fields.TargetTracks, targetTracks.id);
            data.Add(Fields.Source, source.id);
            data.Add(Fields.Target, target.id);
            
            return data;
        }

        /// <summary>
        /// Restores only type, amount and loading; the building and tile references are not set
        /// here.
        /// </summary>
        public void Deserialize(Dictionary<string, object> data)
        {
            object value = null;
            if (data.TryGetValue(Fields.Type, out value)) type = (ResourceType)Convert.ToInt32(value);
            if (data.TryGetValue(Fields.Value, out value)) amount = Convert.ToInt64(value);
            if (data.TryGetValue(Fields.Loading, out value)) loading = Convert.ToBoolean(value);
        }
        #endregion
        
        #region Pool

        private static List<Cargo> _pool = new List<Cargo>();
		
        public static Cargo Get(TrainStop cargoStop, long amount, Train train)
        {
            Cargo request;
            if (_pool.Count > 0)
            {
                request = _pool[0];
                _pool.RemoveAt(0);
            }
            else
            {
                request = new Cargo();
            }

            request.Setup(cargoStop, amount, train);
            return request;
        }

        /// <summary>
        /// Because Cargo is a struct, Clear acts on this copy, so the caller's own value keeps its
        /// references.
        /// </summary>
        public static void Store(Cargo request)
        {
            request.Clear();
            _pool.Add(request);
        }
        #endregion
    }
}
