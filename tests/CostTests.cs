/*
 * Checks the game's price curves and lookup tables against a sum worked out directly. It also
 * covers the buy-amount modes, colonist costs on Mars, table reading under another culture,
 * warnings and refusals when cash is short. Sum recomputes a bulk price term by term. Near
 * compares with a tolerance relative to the expected value, so prices as large as 1.223e15 are
 * held to about seven significant digits. The game is reached through IndustryTests' static
 * helpers, imported with using static.
 */
using System;
using System.Globalization;
using Xunit;
using meldenex.assets;
using meldenex.data;
using meldenex.industry;
using static Game.Tests.IndustryTests;

namespace Game.Tests
{
    /// <summary>The rules under the building jobs: prices, tables, buy amounts, warnings, refusals.</summary>
    public class CostTests
    {
        /// <summary>baseCost × (a^(level+1) + ... + a^(level+n)), a as the game's float.</summary>
        static double Sum(double baseCost, float a, int n, int level)
        {
            // For Sum(1200, 1.07f, 10, 1) the loop adds 1.07^2 through 1.07^11 before scaling by
            // 1200; n of 0 returns 0.
            double sum = 0;
            for (int k = 1; k <= n; k++) sum += Math.Pow(a, level + k);
            return baseCost * sum;
        }

        static void Near(double expected, double actual)
        {
            // The tolerance is 1e-7 of the expected value, so an expected 18000 may be off by
            // 0.0018, while an expected 0 needs an exact match.
            Assert.Equal(expected, actual, Math.Abs(expected) * 1e-7);
        }

        [Fact]
        public void PricesFollowTheirCurvesAndTheTablesGiveWayToThemAtTheirEnd()
        {
            Play.NewInstall();
            Values v = Play.game.values;
            // GetExtractorBaseCost(1200, 1) is 1200 × 1.29^3, about 2576.03, and count 2 is 1200 ×
            // 1.29^5, about 4286.77: each further extractor raises the exponent by two.
            Near(Sum(1200, 1.29f, 1, 2), v.GetExtractorBaseCost(1200, 1));
            Near(Sum(1200, 1.29f, 1, 4), v.GetExtractorBaseCost(1200, 2));
            Near(Sum(5000, 1.21f, 1, 2), v.GetStationBaseCost(2));
            Near(Sum(100, 1.11f, 1, 3), v.GetTracksBaseCost(3));
            Near(Sum(10000, 1.31f, 1, 1), v.GetTrainBaseCost(1));
            Near(Sum(2e9, 4.44f, 1, 1), v.GetWarehouseBaseCost(1));
            Near(Sum(1.223e15, 12.23f, 1, 0), v.GetFabricatorBaseCost(0));
            Near(Sum(41497600, 25.23f, 1, 1), v.GetLaunchPadBaseCost(1));
            Near(Sum(48, 1.07f, 3, 7), Values.CalculateValueBulk(48, 1.07f, 3, 7));

            // The first argument is the number of levels bought. (1, 4) is the flat 20,000,000,
            // while (1, 5) is 20,000,000 × 1.16^6 and (3, 4) is 20,000,000 × (1.16^5 + 1.16^6 +
            // 1.16^7).
            Assert.Equal(18000, v.GetStorageUpdateCost(1, 1));
            Assert.Equal(1000000, v.GetStorageUpdateCost(2, 2));
            Assert.Equal(20000000, v.GetStorageUpdateCost(1, 4));
            Near(Sum(20000000, 1.16f, 1, 5), v.GetStorageUpdateCost(1, 5));
            Near(Sum(20000000, 1.16f, 3, 4), v.GetStorageUpdateCost(3, 4));
            // Storage limits are 20,000 at level 5 and 120,000 at level 6. Train upgrades follow
            // the same pattern: a flat 500,000,000 at level 5 and the 1.16 curve from level 6.
            Assert.Equal(20000, v.GetStorageLimit(5));
            Assert.Equal(120000, v.GetStorageLimit(6));
            Assert.Equal(500000000, v.GetTrainUpdateCost(1, 5));
            Near(Sum(500000000, 1.16f, 1, 6), v.GetTrainUpdateCost(1, 6));
            Assert.Equal(10000, v.GetTrainLimit(6));
            Assert.Equal(70000, v.GetTrainLimit(7));
        }

        [Fact]
        public void TheAlternateBuyAmountsBuyMultiplesOfTheLevel()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            // In the default mode choice 1 buys ten levels, taking the extractor from 1 to 11.
            BuyAmount(1);
            ui.extractor.buttonUpdate.onClick.Invoke();
            Assert.Equal(11, extractor.level);

            U.buyAmount.ChangeMode.onClick.Invoke();
            Assert.Equal("2x", U.buyAmount.ChoicesLabels[1].text);
            // After ChangeMode the choices are multiples of the current level: at level 11, choice
            // 1 gives 2 × 11 = 22 and choice 2 gives 4 × 11 = 44.
            BuyAmount(1);
            Assert.Equal(22, G.GetBuyAmount(11));
            BuyAmount(2);
            Assert.Equal(44, G.GetBuyAmount(11));
            Near(Sum(1200, 1.07f, 44, 11), extractor.updateCost);
            // The storage, still at level 1, gets the same multiple, 4 levels, so its price is
            // GetStorageUpdateCost(4, 1).
            Near(G.values.GetStorageUpdateCost(4, 1), extractor.storage.updateCost);
            Play.map.cash = 1e12;
            ui.extractor.buttonUpdate.onClick.Invoke();
            // 11 + 44 = 55.
            Assert.Equal(55, extractor.level);

            U.buyAmount.ChangeMode.onClick.Invoke();
            // A further ChangeMode leaves G.buyAmount at 100.
            Assert.Equal(100, G.buyAmount);
        }

        [Fact]
        public void OnMarsAnUpgradeAlsoSpendsOneColonistPerLevelBought()
        {
            Start();
            // The Mars map is created and then made current, so Play.map and the tile search below
            // refer to it.
            G.CreateMap(MapAreaType.Mars);
            G.ChangeMap(MapAreaType.Mars);
            // Find returns null when no reachable, empty tile with a resource exists, and the next
            // line then throws.
            var tile = Play.map.GetArea(0, 0).tiles.Find(t => t.hasAccess && !t.hasBuilding && t.resource.type != ResourceType.NULL);
            ExtractorBuilding extractor = Extractor(tile.coords.row, tile.coords.col);
            Play.map.specialCash = 10;
            U.buyAmount.ChangeMode.onClick.Invoke();
            BuyAmount(1);
            // In multiples mode, choice 1 at level 1 buys 2 levels: level 3, and 10 − 2 = 8
            // colonists left.
            ui.extractor.buttonUpdate.onClick.Invoke();
            Assert.Equal(3, extractor.level);
            Assert.Equal(8, Play.map.specialCash);

            // Cash covers it; the eight colonists left do not.
            Play.map.cash = 1e15;
            BuyAmount(3);
            Play.Ticks(1);
            // Both the disabled button and a click on it leave the level and the colonists
            // unchanged, so the handler refuses as well as the button.
            Assert.False(ui.extractor.buttonUpdate.interactable);
            ui.extractor.buttonUpdate.onClick.Invoke();
            Assert.Equal(3, extractor.level);
            Assert.Equal(8, Play.map.specialCash);
        }

        [Fact]
        public void ADeviceWithADecimalCommaReadsTheResourceTableAlike()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma. The table must still yield the 1.07 growth,
            // giving 1200 × 1.07^2 = 1373.88.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Start();
                Near(Sum(1200, 1.07f, 1, 1), Extractor(2, -1).updateCost);
            }
            finally
            {
                // The culture is restored in finally, so later tests on the thread run under the
                // original one even when an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void WarningsFollowDepletionAndTheFactorysInputs()
        {
            Start();
            Extractor(2, -1);
            FactoryBuilding factory = Factory(2, 0, ResourceType.Wood);
            // The factory is upgraded past the level-1 extractor that feeds it, so its input falls
            // short: a yellow warning, and 2 stored after two ticks.
            ui.factory.buttonUpdate.onClick.Invoke();
            Play.Ticks(2);
            Assert.Equal(WarningType.Yellow, factory.warningType);
            Assert.Equal(2, factory.storage.stored);

            Select(2, -1);
            // Upgrading the extractor too clears the warning, and the factory then adds 2 per
            // tick, from 2 to 6.
            ui.extractor.buttonUpdate.onClick.Invoke();
            Play.Ticks(2);
            Assert.Equal(WarningType.None, factory.warningType);
            Assert.Equal(6, factory.storage.stored);

            // A full store sells what it makes; the tick that fills it drops the surplus.
            factory.storage.stored = factory.storage.limit - 1;
            // Starting from limit − 1, one tick fills the store. The next tick keeps stored at
            // limit and pays 2 × 24 × 1.01 = 48.48.
            Play.Ticks(1);
            Assert.True(factory.storage.isFull);
            double cash = Play.map.cash;
            Play.Ticks(1);
            Assert.Equal(factory.storage.limit, factory.storage.stored);
            Near(cash + 2 * 24 * 1.01, Play.map.cash);

            // An extractor built on a used-up deposit starts red and makes nothing.
            Play.map.mapValues.SetBaseResource(T(1, -1), ResourceType.Coal);
            // Depleting by long.MaxValue empties the deposit whatever amount was left.
            T(1, -1).resource.DepleteResource(long.MaxValue);
            ExtractorBuilding dry = Extractor(1, -1);
            Assert.Equal(WarningType.Red, dry.warningType);
            Play.Ticks(1);
            Assert.Equal(0, dry.storage.stored);
            Assert.True(ui.extractor.RedWarning.activeSelf);
        }

        [Fact]
        public void NothingIsBuiltOrUpgradedWhenCashIsShort()
        {
            Start();
            ExtractorBuilding extractor = Extractor(2, -1);
            Play.map.cash = 100;
            Play.Ticks(1);
            Assert.False(ui.extractor.buttonUpdate.interactable);
            Assert.False(ui.extractor.buttonUpdateStorage.interactable);
            ui.extractor.buttonUpdate.onClick.Invoke();
            ui.extractor.buttonUpdateStorage.onClick.Invoke();
            Assert.Equal(1, extractor.level);
            Assert.Equal(1, extractor.storage.level);

            // With 100 cash nothing is placed, so the helpers return null, through their as casts
            // or Special's plain read of the empty tile, and cash stays at 100.
            Assert.Null(Extractor(2, 1));
            Assert.Null(Factory(2, 0, ResourceType.Wood));
            Assert.Null(Special(3, -1, true));
            Assert.Equal(100, Play.map.cash);
        }
    }
}
