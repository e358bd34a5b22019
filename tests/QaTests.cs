/*
 * Checks three behaviours of the running game through its own UI and tick loop. The first checks
 * how the cash label is formatted. The second checks that a warehouse slot added next to an
 * existing line reaches that line's train without a restart. The third checks that an open station
 * panel re-enables its buy button when cash rises. Each test builds its state with the Economy,
 * Play and TransportTests helpers, then reads back widgets or map data.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using meldenex.data;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.ui.components;

namespace Game.Tests
{
    public class QaTests
    {
        [Fact]
        public void TheCashShownKeepsThreeDecimalsOfItsSuffix()
        {
            Economy.Fresh();
            // 2.001e10 is 20.01 billion, so the label must keep the hundredths rather than round
            // to "20 Billion".
            Play.map.cash = 2.001e10;
            // The money label is only read after one tick, so that tick is what refreshes it from
            // the map's cash.
            Play.Ticks(1);
            Assert.Equal("20.01 Billion", Play.game.uiGame.money.text);
        }

        [Fact]
        public void AWarehouseSlotAddedBesideARunningLineBecomesAStopOfItsTrain()
        {
            TransportTests.NewGameWithoutTutorial();
            var create = TransportTests.create;
            // The same extractor, wood factory, two stations and track as the transport tests, so
            // the line has a wood source.
            TransportTests.Build<ExtractorBuilding>(2, -1, create.Extractor);
            TransportTests.Factory(2, 0, ResourceType.Wood);
            TransportTests.Build<TrainStation>(2, 1, create.Station);
            TransportTests.Build<TrainTracks>(1, 1, create.Track);
            TransportTests.Build<TrainStation>(0, 1, create.Station);
            TransportTests.Tap(2, 1);
            // With station (2,1) selected, this buys the train; the next tap picks (0,1) as its
            // second stop.
            TransportTests.ui.controls.station.Create.onClick.Invoke();
            TransportTests.Tap(0, 1);
            Train train = Play.map.trains.Single();
            // Cash is raised so that the warehouse and its slot can be afforded after the train
            // has been bought.
            Play.map.cash = 1e11;
            Warehouse warehouse = IndustryTests.Special(0, 2, true) as Warehouse;
            Play.Ticks(1);
            TransportTests.ui.controls.warehouse.Create.onClick.Invoke();
            // Picks the Wood entry in the resource chooser; First throws if Wood is not listed.
            TransportTests.ui.changeResource.RList.itemsList.Cast<UIResourceType>().First(r => r.type == ResourceType.Wood).GetComponent<Button>().onClick.Invoke();
            ((UIWarehouseSlot)TransportTests.ui.controls.warehouse.RList.itemsList.Single()).Request.isOn = true;
            Play.Ticks(1);
            // Without a restart, which rebuilt the stops.
            Assert.Contains(train.stops, s => s.target == warehouse && s.type == ResourceType.Wood);
        }

        [Fact]
        public void AStationPanelLeftOpenOffersATrainOnceItIsAffordable()
        {
            TransportTests.NewGameWithoutTutorial();
            TransportTests.Build<TrainStation>(2, 1, TransportTests.create.Station);
            // Ten is too little for a train, so the buy button opens disabled.
            Play.map.cash = 10;
            // Tapping an empty tile first makes the next tap a fresh selection that opens the
            // station panel.
            TransportTests.Tap(3, 3);
            TransportTests.Tap(2, 1);
            Assert.False(TransportTests.ui.controls.station.Create.interactable);
            Play.map.cash = 1e9;
            // The panel stays open; only a tick runs before the button is read again.
            Play.Ticks(1);
            Assert.True(TransportTests.ui.controls.station.Create.interactable);
        }
    }
}
