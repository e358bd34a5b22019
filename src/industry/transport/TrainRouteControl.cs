/*
 * Builds the stops a train may serve and sizes what each stop moves. FindAllPossibleStops looks
 * for extractor buildings next to each path tile, and for each one FindPossibleDestination scans
 * the path from that tile onward for buildings that accept its output, so a stop delivers at or
 * after the tile where it loads. CalculateTransferAmount decides how much a stop moves now and
 * records warnings on the stop. TryToFindPath is a coroutine that retries pathfinding for trains
 * without a path, and TrainStop objects come from a static pool shared by every train.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using meldenex.control;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;
using meldenex.industry.buildings;
using meldenex.resources;

namespace meldenex.industry.transport
{
    public class TrainRouteControl
    {
        /// <summary>
        /// A single yield instruction, reused on every loop.
        /// </summary>
        private static WaitForSeconds wait = new WaitForSeconds(5.1f);
        /// <summary>
        /// Runs as an endless coroutine: about every 5.1 seconds it replans each train that has no
        /// path and more than one station. A pass ends early after a replan once the pass has used
        /// a real-time second, and the next pass starts again from the first train.
        /// </summary>
        public static IEnumerator TryToFindPath()
        {
            while(true)
            {
                if(GameControl.game.map != null)
                {
                    var passStart = Time.realtimeSinceStartup;
                    int i, l;
                    
                    l = GameControl.game.map.trains.Count;

                    for(i = 0; i < l; i++)
                    {
                        Train train = GameControl.game.map.trains[i];
                        if(!train.hasPath && train.route.Count > 1)
                        {
                            train.CreatePath(train.route);
                            if(Time.realtimeSinceStartup - passStart >= 1f)
                            {
                                break;
                            }
                        }
                    }
                }
                
                yield return wait;
            }
        }

        /// <summary>
        /// The train's old stops are pooled first, so the stops are always rebuilt from scratch and
        /// every new stop starts enabled; only pathL tiles are walked, so SetPath must have set it.
        /// </summary>
        public static void FindAllPossibleStops(Train train)
        {
            train.ClearStops();

            int i;
            Tile tile, neighboor;

            for(i = 0; i < train.pathL; i++)
            {
                tile = train.path[i];

                // Checks the six Direction values 0 to 5 around the tile.
                for(int j = 0; j < 6; j++)
                {
                    neighboor = tile.area.map.Neighboor(tile, (Direction)j);
                    if(neighboor != null && neighboor.hasBuilding && neighboor.building is ExtractorBuilding)
                    {
                        FindPossibleDestination(train, i, tile, neighboor.building as ExtractorBuilding);
                    }
                }
            }
        }

        /// <summary>
        /// type starts as the source's resource type and is overwritten only in the warehouse
        /// branch. City sources offer passengers to cities that have waiting passengers for that
        /// city's area level, and engineers to fabricators; any other extractor offers its type to
        /// any building whose HasCraftingRequirement accepts it.
        /// </summary>
        private static void FindPossibleDestination(Train train, int pathIndex, Tile sourceTracks, ExtractorBuilding sourceBuilding)
        {
            Tile tile, neighboor;
            Building building;

            ResourceType type = sourceBuilding.resource.type;
            int i, j;
            for(i = pathIndex; i < train.pathL; i++)
            {
                tile = train.path[i];

                for(j = 0; j < 6; j++)
                {
                    neighboor = tile.area.map.Neighboor(tile, (Direction)j);

                    if(neighboor != null && neighboor.hasBuilding)
                    {
                        building = neighboor.building;

                        if(sourceBuilding is Metropolis)
                        {
                            switch(building.type)
                            {
                                case BuildingType.Metropolis:
                                    if((sourceBuilding as Metropolis).HasPassenger(neighboor.area.level))
                                    {
                                        AddStop(train, ResourceType.Passenger, sourceTracks, sourceBuilding, tile, building);
                                    }
                                    break;
                                case BuildingType.Fabricator:
                                    if((sourceBuilding as Metropolis).engineers > 0)
                                    {
                                        AddStop(train, ResourceType.Engineer, sourceTracks, sourceBuilding, tile, building);
                                    }
                                    break;
                            }
                            
                        }
                        else if(sourceBuilding is Warehouse)
                        {
                            Warehouse warehouse = sourceBuilding as Warehouse;

                            switch(building.type)
                            {
                                // Cities and launch pads take their first ingredient, offered only
                                // when the warehouse has a slot of that type.
                                case BuildingType.Metropolis:
                                case BuildingType.LaunchPad:

                                    type = (building as FactoryBuilding).factoryResource.ingredient1.type;
                                    if(warehouse.storages.ContainsKey(type))
                                    {
                                        AddStop(train, type, sourceTracks, sourceBuilding, tile, building);
                                    }
                                    break;
                                case BuildingType.Fabricator:
                                    // A gathering fabricator gets one stop for each warehouse type
                                    // it requires.
                                    if((building as Fabricator).isGathering)
                                    {
                                        for(int k = warehouse.storageTypes.Count - 1; k >= 0; k--)
                                        {
                                            type = warehouse.storageTypes[k];

                                            if((building as Fabricator).HasCraftingRequirement(type))
                                            {
                                                AddStop(train, type, sourceTracks, sourceBuilding, tile, building);
                                            }
                                        }
                                    }
                                    break;
                                // A factory gets one stop for each of its ingredients the
                                // warehouse holds, and the second ingredient counts only for
                                // double-ingredient recipes.
                                case BuildingType.Factory:

                                    type = (building as FactoryBuilding).factoryResource.ingredient1.type;

                                    if(warehouse.storages.ContainsKey(type))
                                    {
                                        AddStop(train, type, sourceTracks, sourceBuilding, tile, building);
                                    }

                                    if((building as FactoryBuilding).factoryResource.doubleIngredients)
                                    {
                                        type = (building as FactoryBuilding).factoryResource.ingredient2.type;

                                        if(warehouse.storages.ContainsKey(type))
                                        {
                                            AddStop(train, type, sourceTracks, sourceBuilding, tile, building);
                                        }
                                    }
                                    break;
                                // Scanning storageTypes from the end, the first type that the
                                // source does not request and the target both holds and requests
                                // gets a stop; the break allows at most one type per target found.
                                case BuildingType.Warehouse:
                                    for(int k = warehouse.storageTypes.Count - 1; k >= 0; k--)
                                    {
                                        type = warehouse.storageTypes[k];
                                        if(!warehouse.HasRequest(type) && (building as Warehouse).storages.ContainsKey(type) && (building as Warehouse).HasRequest(type))
                                        {
                                            AddStop(train, type, sourceTracks, sourceBuilding, tile, building);
                                            break;
                                        }
                                    }
                                    break;
                            }
                        }
                        else if(building.HasCraftingRequirement(type))
                        {
                            AddStop(train, type, sourceTracks, sourceBuilding, tile, building);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A stop already present for this source, target and type is skipped, so a building seen
        /// from several tiles keeps the tracks found first: the earliest path tile next to the
        /// source, and the earliest target tile at or after it.
        /// </summary>
        private static void AddStop(Train train, ResourceType type, Tile sourceTracks, ExtractorBuilding source, Tile targetTracks, Building target)
        {
            if(!HasStop(train.stops, type, source, target))
            {
                train.stops.Add(TrainStop.Get(type, sourceTracks, source, targetTracks, target));
            }
        }

        /// <summary>
        /// Linear scan that matches source and target by reference and type by value.
        /// </summary>
        public static bool HasStop(List<TrainStop> stops, ResourceType type, ExtractorBuilding source, Building target)
        {
            int i, l;

            l = stops.Count;

            for(i = 0; i < l; i++)
            {
                if(stops[i].source == source && stops[i].target == target && stops[i].type == type)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns what a stop should move now; for factory and warehouse targets it also sets the
        /// stop's warning. Any other target kind returns 0, and the multiplier, which defaults to
        /// 1, affects only factory targets and extractor-to-warehouse stops.
        /// </summary>
        public static long CalculateTransferAmount(TrainStop stop, float multiplier = 1)
        {
            switch(stop.target.type)
            {
                // A launch pad takes everything the source holds of the stop's type, with no limit
                // from the target side.
                case BuildingType.LaunchPad:
                    // A launch pad takes everything the source holds of the stop's type, with no
                    // limit from the target side.
                    return GetStored(stop);

                // A city source with passengers for the target's area level moves exactly one
                // passenger; otherwise the city receives stock up to the quantity of its first
                // ingredient.
                case BuildingType.Metropolis:
                    if(stop.source is Metropolis && (stop.source as Metropolis).HasPassenger(stop.target.tile.area.level))
                    {
                        return 1;
                    }
                    else
                    {
                        return (long)Mathf.Min(GetStored(stop), (stop.target as Metropolis).factoryResource.ingredient1.quantity);
                    }

                // A fabricator gets at most what it still requires, taken from a city's engineers
                // or from stored stock, without the multiplier.
                case BuildingType.Fabricator:
                    if(stop.source is Metropolis)
                    {
                        return (long)Mathf.Min((stop.source as Metropolis).engineers, (stop.target as Fabricator).CraftingRequiredAmount(stop.type));
                    }
                    else
                    {
                        return (long)Mathf.Min(GetStored(stop), (stop.target as Fabricator).CraftingRequiredAmount(stop.type));
                    }

                // A factory that is Off receives nothing. Example: with a slot limit of 50 and 45
                // stored, a source holding 30, a required amount of 4 and multiplier 23, min(30,
                // 92) is 30, which would overflow the slot, so 5 is sent with an almost-full
                // warning.
                case BuildingType.Factory:
                    if(stop.target.mode == BuildingMode.Off)
                    {
                        return 0;
                    }

                    long qntd = 0;

                    Storage storage = (stop.target as FactoryBuilding).factoryStorages[stop.type];
                    if(storage == null || storage.isFull)
                    {
                        stop.warning = TrainWarningType.TargetFull;
                        return qntd;
                    }

                    long stores = GetStored(stop);
                    if(stores > 0)
                    {
                        qntd = (long)Mathf.Min(stores, stop.target.CraftingRequiredAmount(stop.type) * multiplier);
                        if(storage.stored + qntd > storage.limit)
                        {
                            stop.warning = TrainWarningType.TargetAlmostFull;
                            qntd = storage.limit - storage.stored;
                        }
                    }
                    else
                    {
                        stop.warning = TrainWarningType.NoMaterialsAvailable;
                    }

                    return qntd;

                // Warehouse to warehouse moves at most what the target still requires, without the
                // multiplier; from an extractor, stock moves only when the target requires the
                // type, scaled by the multiplier. In both cases the amount is cut to the free room
                // in the target's slot.
                case BuildingType.Warehouse:
                    if(stop.source.type == BuildingType.Warehouse)
                    {
                        long amount = 0;

                        Storage targetStorage = (stop.target as Warehouse).GetStorage(stop.type);
                        if(targetStorage == null || targetStorage.isFull)
                        {
                            stop.warning = TrainWarningType.TargetFull;
                            return amount;
                        }

                        Storage sourceStorage = (stop.source as Warehouse).GetStorage(stop.type);
                        if(sourceStorage != null && sourceStorage.stored > 0)
                        {
                            amount = (long)Mathf.Min(sourceStorage.stored, (stop.target as Warehouse).CraftingRequiredAmount(stop.type));
                            if(targetStorage.stored + amount > targetStorage.limit)
                            {
                                stop.warning = TrainWarningType.TargetAlmostFull;
                                amount = targetStorage.limit - targetStorage.stored;
                            }
                        }
                        else
                        {
                            stop.warning = TrainWarningType.NoMaterialsAvailable;
                        }

                        return amount;
                    }
                    else if(stop.target.HasCraftingRequirement(stop.type))
                    {
                        long amount = 0;

                        Storage targetStorage = (stop.target as Warehouse).GetStorage(stop.type);
                        if(targetStorage == null || targetStorage.isFull)
                        {
                            stop.warning = TrainWarningType.TargetFull;
                            return amount;
                        }

                        if(stop.source.storage.stored > 0)
                        {
                            amount = (long)Mathf.Min(stop.source.storage.stored, stop.target.CraftingRequiredAmount(stop.type) * multiplier);
                            if(targetStorage.stored + amount > targetStorage.limit)
                            {
                                stop.warning = TrainWarningType.TargetAlmostFull;
                                amount = targetStorage.limit - targetStorage.stored;
                            }
                        }
                        else
                        {
                            stop.warning = TrainWarningType.NoMaterialsAvailable;
                        }

                        return amount;
                    }
                    // Any other pairing with a warehouse target falls through and returns 0.
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Reads the warehouse's slot for the stop's type, or 0 when there is no such slot; any
        /// other source reports its single storage.
        /// </summary>
        private static long GetStored(TrainStop stop)
        {
            if(stop.source.type == BuildingType.Warehouse)
            {
                if((stop.source as Warehouse).storages.ContainsKey(stop.type))
                {
                    return (stop.source as Warehouse).storages[stop.type].stored;
                }
                return 0;
            }
            else
            {
                return stop.source.storage.stored;
            }
        }
    }

    /// <summary>
    /// One pairing of where a train loads a resource type from a source and where it delivers it to
    /// the target. current, done and warning are per-trip state written by Train and by
    /// CalculateTransferAmount, while enabled decides whether the stop loads at all.
    /// </summary>
    public class TrainStop
    {
        /// <summary>
        /// Shared pool of idle stops: Get takes from it and Store puts back into it.
        /// </summary>
        private static List<TrainStop> _pool = new List<TrainStop>();

        public ResourceType type;
        public ExtractorBuilding source;
        public Tile sourceTracks;
        public Building target;
        public Tile targetTracks;
        public bool current;
        public bool done;
        public bool enabled;
        public TrainWarningType warning;

        public TrainStop()
        {
            Clear();
        }

        /// <summary>
        /// Resets the stop to enabled, not done and without a warning; type is left as it is, since
        /// Get always sets it.
        /// </summary>
        public void Clear()
        {
            sourceTracks = null;
            source = null;
            targetTracks = null;
            target = null;
            enabled = true;
            done = false;
            current = false;
            warning = TrainWarningType.None;
        }

        /// <summary>
        /// Copies only the type and the four tile and building references; the copy comes back
        /// enabled, not done and without a warning, whatever the original's flags were.
        /// </summary>
        public TrainStop Clone()
        {
            return Get(type, sourceTracks, source, targetTracks, target);
        }

        public static TrainStop Get(ResourceType type, Tile sourceTracks, ExtractorBuilding source, Tile targetTracks, Building target)
        {
            TrainStop stop;

            if(_pool.Count > 0)
            {
                // Takes the first pooled stop; RemoveAt(0) shifts the rest of the list down.
                stop = _pool[0];
                _pool.RemoveAt(0);
            }
            else
            {
                stop = new TrainStop();
            }

            stop.type = type;
            stop.sourceTracks = sourceTracks;
            stop.source = source;
            stop.targetTracks = targetTracks;
            stop.target = target;

            return stop;
        }

        /// <summary>
        /// The stop is cleared before it is pooled, so any reference still held elsewhere sees a
        /// null source and target; the caller must drop its own reference.
        /// </summary>
        public static void Store(TrainStop stop)
        {
            stop.Clear();
            _pool.Add(stop);
        }
    }
}
