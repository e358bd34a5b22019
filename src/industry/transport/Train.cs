/*
 * A train moves one tile per tick along a path made from its route of stations. It loads cargo at
 * stops beside the tracks and delivers that cargo when it reaches the target's tracks. Each tick
 * advances pathI, updates the current tile and runs CheckForLoadCargo; once pathI reaches pathL
 * the trip stops and StopTrip returns any cargo still aboard to its source. TrainRouteControl
 * rebuilds the stops from the path, but only when UpdateStops runs after updateTrainStops has been
 * set by a new path, a passenger delivery or a track change. Cargo and TrainStop objects are taken
 * from static pools and handed back to them, so a stored object must not be kept. weight and
 * isFull measure the load against weightLimit, which depends on level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.resources;
using meldenex.serialize;

namespace meldenex.industry.transport
{
    public class Train : ITickable, ISerializable
    {
        /// <summary>
        /// Static counter: each constructor call takes its current value as the id and then
        /// increments it.
        /// </summary>
        public static int IDCOUNT;

        public int id;
        public string name;
        /// <summary>
        /// True while no trip is running; TickUpdate returns at once while it is set, and Serialize
        /// saves it as the in-station field.
        /// </summary>
        public bool stopped;
        public bool hasPath;
        /// <summary>
        /// Sum of the amounts of cargo aboard, raised on load and lowered on unload and on return;
        /// isFull is set once weight reaches weightLimit and cleared whenever cargo leaves.
        /// </summary>
        public long weight;
        public long weightLimit;
        public bool isFull;
        public int level;
        public double updateCost;
        /// <summary>
        /// The tile at path[pathI] since the last tick; stops and cargo are matched against it by
        /// reference.
        /// </summary>
        public Tile currenTile;
        /// <summary>
        /// When true, a rebuild leaves every stop enabled; when false, UpdateStops carries the
        /// enabled choices over the rebuild.
        /// </summary>
        public bool autoStops;

        /// <summary>
        /// Stations in visiting order; route[0] is the station the train is registered with through
        /// AddTrain.
        /// </summary>
        public List<TrainStation> route;
        /// <summary>
        /// The tiles of every leg between consecutive route stations, joined in order.
        /// </summary>
        public List<Tile> path;
        public List<Cargo> cargo;
        public List<TrainStop> stops;
        /// <summary>
        /// Index of the current tile in path; StartTrip sets it to -1 so that the first tick lands
        /// on path[0].
        /// </summary>
        public int pathI;
        private TrainStation _station;
        public TrainStation station
        {
            get { return _station; }
        }
        /// <summary>
        /// path.Count cached by SetPath; TickUpdate ends the trip when pathI reaches it, and the
        /// stop search walks only this many tiles.
        /// </summary>
        public int pathL;
        /// <summary>
        /// Refreshed every tick from the current tile; loading and unloading effects are requested
        /// only while it is true.
        /// </summary>
        public bool inScreen;

        /// <summary>
        /// Dirty flag that UpdateStops reads and clears; it is set by a usable new path, a
        /// passenger delivery, or a track added next to the path.
        /// </summary>
        private bool updateTrainStops;

        /// <summary>
        /// A new train starts at level 1, stopped and without a path; UpdateValues runs last so
        /// that weightLimit and updateCost match that level.
        /// </summary>
        public Train()
        {
            id = IDCOUNT++;

            level = 1;
            stopped = true;
            hasPath = false;

            stops = new List<TrainStop>();
            cargo = new List<Cargo>();
            route = new List<TrainStation>();
            path = new List<Tile>();
            autoStops = true;
            updateTrainStops = false;

            name = "Train" + id;

            UpdateValues();
        }

        public void TickUpdate()
        {
            // A stopped train, or one without a path, does not move, so nothing is loaded.
            if(stopped || !hasPath)
            {
                return;
            }

            // Example: with pathL 10, a trip started at pathI -1 visits path[0] through path[9]
            // over ten ticks, and the eleventh tick stops the trip while keeping the stops.
            pathI++;
            if(pathI >= pathL)
            {
                StopTrip(false);
                return;
            }

            currenTile = path[pathI];
            // This is computed before loading because AddCargo reads inScreen to decide whether to
            // show the loading effect.
            inScreen = GameControl.game.InScreen(currenTile.coords);

            CheckForLoadCargo();
        }

        /// <summary>
        /// Prepares a new trip: pathI -1 puts the first tick on path[0], the load counters are
        /// reset, and every stop may load once again.
        /// </summary>
        public void StartTrip()
        {
            stopped = false;
            pathI = -1;
            isFull = false;
            weight = 0;
            ClearDoneStops();
        }

        /// <summary>
        /// Ends the trip and returns all cargo to its sources; with deleteStops the stop list is
        /// also handed back to the pool, which CreatePath relies on before a replan.
        /// </summary>
        public void StopTrip(bool deleteStops)
        {
            Clear(deleteStops);
            stopped = true;
        }

        private void Clear(bool clearStops)
        {
            if(clearStops)
            {
                ClearStops();
            }

            ReturnAllCargo();
        }

        /// <summary>
        /// ReturnCargo pools each cargo it handles, so the list is cleared once after the loop
        /// instead of item by item inside it.
        /// </summary>
        public void ReturnAllCargo()
        {
            int i, l;
            l = cargo.Count;
            if(l > 0)
            {
                for(i = 0; i < l; i++)
                {
                    ReturnCargo(cargo[i]);
                }
                cargo.Clear();
            }
        }

        /// <summary>
        /// Puts cargo back where it came from by type, into a warehouse's slot of that type, then
        /// returns the Cargo object to the pool; crg must not be used afterwards.
        /// </summary>
        public void ReturnCargo(Cargo crg)
        {
            // A passenger goes back to the source city under the target's area level, the same key
            // RemovePassenger used at loading; an engineer amount is cast to int before it is
            // added.
            switch(crg.type)
            {
                case ResourceType.Passenger:
                    (crg.source as Metropolis).AddPassenger(crg.target.tile.area.level);
                    break;
                case ResourceType.Engineer:
                    (crg.source as Metropolis).engineers += (int)crg.amount;
                    break;
                default:
                    if(crg.source.type == BuildingType.Warehouse)
                    {
                        (crg.source as Warehouse).AddAmount(crg.type, crg.amount);
                    }
                    else
                    {
                        (crg.source as ExtractorBuilding).storage.StoreAmount(crg.amount);
                    }
                    break;
            }

            Cargo.Store(crg);
        }

        /// <summary>
        /// Every stop goes back to the TrainStop pool before the list is emptied, so any reference
        /// still held elsewhere will see that stop cleared and later reused.
        /// </summary>
        public void ClearStops()
        {
            int i, l;

            l = stops.Count;

            for(i = 0; i < l; i++)
            {
                TrainStop.Store(stops[i]);
            }

            stops.Clear();
        }

        /// <summary>
        /// Adds buyAmount levels at once and recomputes the limit and the cost.
        /// </summary>
        public void IncreaseLevel(int buyAmount)
        {
            level += buyAmount;
            UpdateValues();
        }

        public void UpdateValues()
        {
            // Both values follow from the level, and the cost also from the game's buy amount, so
            // they are recomputed after every level change and after loading.
            weightLimit = GameControl.game.values.GetTrainLimit(level);
            updateCost = GameControl.game.values.GetTrainUpdateCost(GameControl.game.GetBuyAmount(level), level);
        }

        /// <summary>
        /// A non-null route replaces the current one and moves the train's registration to the new
        /// route[0]; a null route unregisters the train and empties the existing route list in
        /// place. In both cases pathI returns to 0, a null path counts as empty, and pathL and
        /// hasPath follow the path's size.
        /// </summary>
        public void SetPath(List<Tile> path, List<TrainStation> route)
        {
            if(route != null)
            {
                if(station != null)
                {
                    station.RemoveTrain(this);
                }

                this.route = route;
                if(route.Count > 0)
                {
                    _station = route[0];
                }
                else
                {
                    _station = null;
                }

                if(station != null)
                {
                    station.AddTrain(this);
                }
            }
            else
            {
                if(station != null)
                {
                    station.RemoveTrain(this);
                    _station = null;
                }

                this.route.Clear();
            }

            this.path = path;
            pathI = 0;
            pathL = path == null ? 0 : path.Count;
            hasPath = pathL > 0;
            // Only a usable path marks the stops for a rebuild; an empty path leaves the flag as
            // it was.
            if(hasPath) updateTrainStops = true;
        }

        /// <summary>
        /// Finds the path one leg at a time between consecutive stations. Example: for the route A,
        /// B, C, if A to B is found and B to C fails, the path holds only the A to B tiles while
        /// the whole route is stored; if A to B fails, the train gets no path at all.
        /// </summary>
        public void CreatePath(List<TrainStation> newroute)
        {
            // Any existing path is dropped first; its stops are pooled and its cargo is returned,
            // so a replanned train starts out empty.
            if(hasPath)
            {
                StopTrip(true);
                hasPath = false;
            }

            int i, l;

            l = newroute.Count;

            // With zero or one station there is no leg to walk; a copy of the route is still
            // stored and the train is left without a path.
            if(l <= 1)
            {
                SetPath(null, new List<TrainStation>(newroute));
                return;
            }

            List<Tile> path = new List<Tile>();
            List<Tile> tempPath;
            TrainStation a, b;

            a = newroute[0];

            for(i = 1; i < l; i++)
            {
                b = newroute[i];

                tempPath = GameControl.game.map.FindPath(a.tile, b.tile);

                if(tempPath != null && tempPath.Count > 0)
                {
                    path.AddRange(tempPath);
                    // The next leg starts at the station just reached, so the legs join end to
                    // end.
                    a = b;
                }
                else
                {
                    // When a leg fails, the legs found so far are kept if they hold more than one
                    // tile; because TryToFindPath retries only trains without a path, it does not
                    // retry a path found in part.
                    if(path.Count > 1)
                    {
                        SetPath(path, new List<TrainStation>(newroute));
                    }
                    else
                    {
                        SetPath(null, new List<TrainStation>(newroute));
                    }
                    return;
                }
            }

            SetPath(new List<Tile>(path), new List<TrainStation>(newroute));
        }

        /// <summary>
        /// Walks the cargo from the end so that RemoveAt never shifts items not yet visited. Cargo
        /// whose target tracks equal the current tile is removed, handed to its target, pooled, and
        /// its amount taken off weight; j numbers the unloading effects at this tile.
        /// </summary>
        public void CheckForUnloadCargo()
        {
            int i, total, j;

            Cargo crg;

            total = cargo.Count - 1;
            j = 0;

            for(i = total; i >= 0; i--)
            {
                try
                {
                    crg = cargo[i];

                    if(crg.targetTracks == currenTile)
                    {
                        cargo.RemoveAt(i);

                        // If the target needs none of this type, the cargo goes back to its source,
                        // freeing its room, and the loop ends, so other cargo for this tile waits
                        // for a later check. A city asks for no passengers, yet always takes them.
                        if(crg.type != ResourceType.Passenger && crg.target.CraftingRequiredAmount(crg.type) == 0)
                        {
                            ReturnCargo(crg);
                            weight -= crg.amount;
                            isFull = false;
                            break;
                        }

                        if(inScreen)
                        {
                            GameControl.game.AddMovingCargo(false, this, crg, j);
                        }

                        switch(crg.type)
                        {
                            // Each passenger cargo counts as one delivery to the city, and the
                            // stops are marked for a rebuild.
                            case ResourceType.Passenger:
                                (crg.target as Metropolis).DeliverPassenger();
                                updateTrainStops = true;
                                break;
                            default:
                                crg.target.AddResource(crg.type, crg.amount);
                                break;
                        }

                        // After a delivery to a city the count is read again and i is clamped to
                        // the last index, so the reverse loop stays in range if the list has grown
                        // shorter.
                        if(crg.target.type == BuildingType.Metropolis)
                        {
                            total = cargo.Count;

                            if(i >= total)
                            {
                                i = total - 1;
                            }
                        }

                        Cargo.Store(crg);
                        weight -= crg.amount;
                        // Weight is floored at zero.
                        if(weight < 0) weight = 0;
                        isFull = false;
                        j++;
                    }
                }
                catch(Exception e)
                {
                    GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
                    Debug.LogError(e.StackTrace);
                    Debug.Log(e.Message);
                    Debug.LogError(e.Message);
                }
            }
        }

        /// <summary>
        /// Marks which stops lie on the current tile and loads each of them at most once per trip,
        /// going through the stops in reverse order; c numbers the loading effects. The amount
        /// comes from CalculateTransferAmount with multiplier pathL + 3 and is then cut to the room
        /// left under weightLimit.
        /// </summary>
        public void CheckForLoadCargo()
        {
            int i, total, c;
            TrainStop stop;
            long amount;

            total = stops.Count - 1;
            c = 0;

            for(i = total; i >= 0; i--)
            {
                try
                {
                    stop = stops[i];

                    // current is recomputed for every stop, so only the stops at this tile remain
                    // marked.
                    stop.current = stop.sourceTracks == currenTile;

                    if(stop.current && !stop.done)
                    {
                        // A disabled stop or a full train only records a warning and leaves done
                        // false, so the stop is tried again whenever the train is on that tile
                        // later in the same trip.
                        if(!stop.enabled)
                        {
                            stop.warning = TrainWarningType.DisabledStop;
                            continue;
                        }

                        if(isFull)
                        {
                            stop.warning = TrainWarningType.TrainFull;
                            continue;
                        }

                        // Example: a path of 20 tiles gives a multiplier of 23, so a factory that
                        // requires 5 may be offered up to 115, limited by the source's stock and
                        // by the room in the target's storage.
                        amount = TrainRouteControl.CalculateTransferAmount(stop, pathL + 3);

                        // Example: with a limit of 100, weight 80 and amount 30, the amount
                        // becomes 20 with an almost-full warning; at weight 100 it becomes 0 with
                        // a full warning.
                        if(amount + weight > weightLimit)
                        {
                            amount = weightLimit - weight;

                            if(amount == 0)
                            {
                                stop.warning = TrainWarningType.TrainFull;
                            }
                            else
                            {
                                stop.warning = TrainWarningType.TrainAlmostFull;
                            }
                        }

                        if(amount > 0)
                        {
                            // Stock leaves the source according to the target's kind: a passenger
                            // per call, engineers by count, warehouse stock from the slot of the
                            // stop's type, and anything else from the extractor's single storage.
                            switch(stop.target.type)
                            {
                                case BuildingType.Metropolis:
                                    if(stop.source is Metropolis)
                                    {
                                        (stop.source as Metropolis).RemovePassenger(stop.target.tile.area.level);
                                    }
                                    else if(stop.source.type == BuildingType.Warehouse)
                                    {
                                        (stop.source as Warehouse).RemoveAmount(stop.type, amount);
                                    }
                                    else
                                    {
                                        stop.source.storage.RemoveAmount(amount);
                                    }
                                    break;
                                case BuildingType.Fabricator:
                                    if(stop.source is Metropolis)
                                    {
                                        (stop.source as Metropolis).RemoveEngineers((int)amount);
                                    }
                                    else if(stop.source.type == BuildingType.Warehouse)
                                    {
                                        (stop.source as Warehouse).RemoveAmount(stop.type, amount);
                                    }
                                    else
                                    {
                                        stop.source.storage.RemoveAmount(amount);
                                    }
                                    break;
                                default:
                                    if(stop.source.type == BuildingType.Warehouse)
                                    {
                                        (stop.source as Warehouse).RemoveAmount(stop.type, amount);
                                    }
                                    else
                                    {
                                        stop.source.storage.RemoveAmount(amount);
                                    }
                                    break;
                            }

                            AddCargo(stop, amount, c);

                            weight += amount;
                            c++;

                            stop.warning = TrainWarningType.None;
                            if(weight >= weightLimit)
                            {
                                isFull = true;
                            }
                        }

                        // The stop is marked done even when the amount is 0, so an empty stop is
                        // not tried again this trip.
                        stop.done = true;
                    }
                }
                catch(Exception e)
                {
                    // A stop that throws is removed, and UpdateStops is called, which rebuilds
                    // only if updateTrainStops is already set.
                    stops.RemoveAt(i);
                    UpdateStops();

                    Debug.LogError(e.StackTrace);
                    GameControl.game.gameSparks.LogError(e.Message, e.StackTrace);
                }
            }
        }

        /// <summary>
        /// When a deleted tile lies on the path, a deleted station is also removed from the route,
        /// and CreatePath replans from this.route itself; CreatePath passes SetPath a copy of it.
        /// </summary>
        public void TracksDeleted(Tile tile, TrainTracks tracks)
        {
            if(path != null && path.Contains(tile))
            {
                if(tracks is TrainStation && route.Contains(tracks as TrainStation))
                {
                    route.Remove(tracks as TrainStation);
                }

                CreatePath(route);
            }
        }

        /// <summary>
        /// Only marks the stops for a rebuild when the tile is on the path; the rebuild happens at
        /// the next UpdateStops.
        /// </summary>
        public void TrackNeighboorAdded(Tile tile)
        {
            if(path != null && path.Contains(tile))
            {
                updateTrainStops = true;
            }
        }

        /// <summary>
        /// When a tile on the path loses a neighbour, every stop that loads from or delivers to the
        /// building on the deleted tile is dropped, and cargo bound for that building is returned
        /// to its source and its weight released. An exception while checking an item also removes
        /// that item.
        /// </summary>
        public void TrackNeighboorDeleted(Tile trackTile, Tile deletedTile)
        {
            TrainStop stop;
            int ct, cs;

            if(path != null && path.Contains(trackTile))
            {
                cs = stops.Count - 1;
                ct = cargo.Count - 1;

                if(cs != -1)
                {
                    for(; cs >= 0; cs--)
                    {
                        stop = stops[cs];

                        try
                        {
                            if(stop.source == deletedTile.building || stop.target == deletedTile.building)
                            {
                                stops.RemoveAt(cs);
                            }
                        }
                        catch(Exception)
                        {
                            stops.RemoveAt(cs);
                        }
                    }
                }

                if(ct != -1)
                {
                    Cargo crg;

                    for(; ct >= 0; ct--)
                    {
                        crg = cargo[ct];

                        try
                        {
                            if(crg.target == deletedTile.building)
                            {
                                ReturnCargo(crg);
                                cargo.RemoveAt(ct);
                                weight -= crg.amount;
                                isFull = false;
                            }
                        }
                        catch(Exception)
                        {
                            ReturnCargo(crg);
                            cargo.RemoveAt(ct);
                            weight -= crg.amount;
                            isFull = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless updateTrainStops is set, and clears the flag first. With autoStops,
        /// or with no stops at all, the list is simply rebuilt. Otherwise the enabled stops are
        /// cloned before the rebuild pools the originals, their enabled state is applied to the new
        /// list, and the clones are pooled afterwards.
        /// </summary>
        public void UpdateStops()
        {
            if(!updateTrainStops) return;
            updateTrainStops = false;

            if(autoStops || stops.Count == 0)
            {
                TrainRouteControl.FindAllPossibleStops(this);
            }
            else
            {
                int i, l;
                TrainStop stop;
                List<TrainStop> enabledStops = new List<TrainStop>();

                l = stops.Count;

                for(i = l - 1; i >= 0; i--)
                {
                    stop = stops[i];
                    if(stop.enabled)
                    {
                        enabledStops.Add(stop.Clone());
                    }
                }

                TrainRouteControl.FindAllPossibleStops(this);

                SetEnabledStops(enabledStops);

                l = enabledStops.Count;

                for(i = l - 1; i >= 0; i--)
                {
                    TrainStop.Store(enabledStops[i]);
                }
            }
        }

        /// <summary>
        /// Disables every stop, then enables each stop whose source and target match an enabled
        /// entry; type is ignored, so one entry may enable several stops of different types.
        /// </summary>
        public void SetEnabledStops(List<TrainStop> enabledStops)
        {
            DisableAllStops();

            int i, j, l, ll;
            TrainStop a, b;

            l = stops.Count;
            ll = enabledStops.Count;

            for(i = 0; i < ll; i++)
            {
                b = enabledStops[i];
                if(b.enabled)
                {
                    for(j = 0; j < l; j++)
                    {
                        a = stops[j];
                        if(a.source == b.source && a.target == b.target)
                        {
                            a.enabled = true;
                        }
                    }
                }
            }
        }

        public void DisableAllStops()
        {
            int i, l;
            l = stops.Count;

            for(i = 0; i < l; i++)
            {
                stops[i].enabled = false;
            }
        }

        /// <summary>
        /// Enables every stop with this source and target, whatever its type; no stop is disabled
        /// here.
        /// </summary>
        public void EnableStop(ExtractorBuilding source, Building target)
        {
            int i, l;
            TrainStop a;

            l = stops.Count;

            for(i = 0; i < l; i++)
            {
                a = stops[i];
                if(a.source == source && a.target == target)
                {
                    a.enabled = true;
                }
            }
        }

        /// <summary>
        /// Takes a pooled Cargo for the stop; index orders the loading effects at one tile.
        /// </summary>
        private void AddCargo(TrainStop cargoStop, long amount, int index)
        {
            Cargo crg = Cargo.Get(cargoStop, amount, this);
            cargo.Add(crg);

            if(inScreen)
            {
                GameControl.game.AddMovingCargo(true, this, crg, index);
            }
        }

        /// <summary>
        /// Runs when a trip starts, so that every stop may load once more.
        /// </summary>
        private void ClearDoneStops()
        {
            int i, l;

            l = stops.Count;

            for(i = l - 1; i >= 0; i--)
            {
                stops[i].done = false;
            }
        }

        /// <summary>
        /// Saves the scalar state and the route as station tile ids; while the train has a path it
        /// also saves the path tile ids, each cargo's own data and, for manual stops, the enabled
        /// stops. The enabled stops are written as a single string of source and target ids; for
        /// example, stops 4 to 9 and 4 to 12 give "4,9,4,12". With manual stops but none enabled,
        /// autoStops is saved as true.
        /// </summary>
        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            data.Add(Fields.Id, id);
            data.Add(Fields.Name, name);
            data.Add(Fields.InStation, stopped);
            data.Add(Fields.Value, weight);
            data.Add(Fields.IsFull, isFull);
            data.Add(Fields.Level, level);
            data.Add(Fields.PathI, pathI);
            data.Add(Fields.Value2, autoStops);

            int[] idsRoute, idsPath;
            List<Dictionary<string, object>> cargoData;
            int i, l;

            l = route.Count;
            if(l > 0)
            {
                idsRoute = new int[l];

                for(i = 0; i < l; i++)
                {
                    idsRoute[i] = route[i].tile.id;
                }

                data.Add(Fields.Route, idsRoute);
            }

            if(hasPath && path != null)
            {
                l = path.Count;
                if(l > 0)
                {
                    idsPath = new int[l];

                    for(i = 0; i < l; i++)
                    {
                        idsPath[i] = path[i].id;
                    }

                    data.Add(Fields.Path, idsPath);
                }

                l = cargo.Count;
                if(l > 0)
                {
                    cargoData = new List<Dictionary<string, object>>(l);

                    for(i = 0; i < l; i++)
                    {
                        cargoData.Add(cargo[i].Serialize());
                    }

                    data.Add(Fields.Cargo, cargoData);
                }

                if(!autoStops)
                {
                    l = stops.Count;
                    if(l > 0)
                    {
                        TrainStop stop;
                        string value = string.Empty;

                        for(i = 0; i < l; i++)
                        {
                            stop = stops[i];
                            if(stop.enabled)
                            {
                                value += stop.source.id + "," + stop.target.id + ",";
                            }
                        }

                        if(value.Length > 1)
                        {
                            data.Add(Fields.Stops, value.Substring(0, value.Length - 1));
                        }
                        else
                        {
                            data[Fields.Value2] = true;
                        }
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Reads the scalar fields; every key is optional, and a missing key keeps the
        /// constructor's value. UpdateValues runs last so that the limit and the cost follow the
        /// loaded level.
        /// </summary>
        public void Deserialize(Dictionary<string, object> data)
        {
            object obj = null;

            if(data.TryGetValue(Fields.Id, out obj))
            {
                id = Convert.ToInt32(obj);
            }

            if(data.TryGetValue(Fields.Name, out obj))
            {
                name = obj.ToString();
            }

            if(data.TryGetValue(Fields.InStation, out obj))
            {
                stopped = Convert.ToBoolean(obj);
            }

            if(data.TryGetValue(Fields.Level, out obj))
            {
                level = Convert.ToInt32(obj);
            }

            if(data.TryGetValue(Fields.Value, out obj))
            {
                weight = Convert.ToInt64(obj);
            }

            if(data.TryGetValue(Fields.IsFull, out obj))
            {
                isFull = Convert.ToBoolean(obj);
            }

            if(data.TryGetValue(Fields.PathI, out obj))
            {
                pathI = Convert.ToInt32(obj);
            }

            if(data.TryGetValue(Fields.Value2, out obj))
            {
                autoStops = Convert.ToBoolean(obj);
            }

            if(pathI == pathL)
            {
                StopTrip(false);
            }

            UpdateValues();
        }
    }
}
