using UnityEngine;
using UnityEngine.Advertisements;
using meldenex.data;
using meldenex.data.location;
using meldenex.industry;

namespace meldenex.control.platforms
{
    /// <summary>
    /// Rewarded video ads. A video watched to the end grants the reward for the reason it was
    /// shown; a skipped or failed one grants nothing.
    /// </summary>
    public class AndroidAdsControl : MonoBehaviour
    {
        public static AndroidAdsControl ads;

        private const string placement = "rewardedVideo";

        /// <summary>
        /// Seconds of double production one TV ad adds: four hours, the cap of the TV panel.
        /// </summary>
        private const int tvBoostSeconds = 14400;

        public bool AdAvailable
        {
            get { return Advertisement.IsReady(placement); }
        }

        void Awake()
        {
            ads = this;
        }

        public void ShowAd(AdRewardType type)
        {
            // Some panels call this without checking AdAvailable first.
            if (!AdAvailable) {
                return;
            }

            ShowOptions options = new ShowOptions();
            options.resultCallback = (ShowResult result) => {
                if (result == ShowResult.Finished) {
                    Reward(type);
                }
            };
            Advertisement.Show(placement, options);
        }

        private void Reward(AdRewardType type)
        {
            GameControl game = GameControl.game;
            Tile tile = game.currentTile;
            switch (type) {
                case AdRewardType.ResumePlay:
                    // The offline earnings were already added once; the ad adds them again, as a
                    // bonus that does not count as session cash.
                    game.map.AddCash(game.uiGame.resume.amount, false);
                    game.uiGame.resume.DoubleAmount();
                    break;
                case AdRewardType.MetropolisReward:
                    game.map.AddCash(game.uiGame.cityReward.earned, false);
                    game.uiGame.cityReward.DoubleEarned();
                    break;
                case AdRewardType.MetropolisUpgrade:
                    // The selected city's upgrade is left one second and ends on the next tick;
                    // a save made before then still holds a running upgrade.
                    Metropolis metropolis = tile != null && tile.hasBuilding ? tile.building as Metropolis : null;
                    if (metropolis != null) {
                        metropolis.WrapUpgrade(metropolis.upgradeTime - 1);
                    }
                    break;
                case AdRewardType.Drill:
                    // The same as using a drill on the selected extractor, without spending one.
                    game.ActivateBooster(BoosterType.InstaReplenish);
                    break;
                case AdRewardType.Zeppelin:
                    game.uiGame.zeppelinReward.GetSecondReward();
                    break;
                case AdRewardType.Prestige:
                    // The ad stands in for the reset button's cash requirement: the map is reset
                    // for tech points as that button does, so each watch costs the map.
                    game.uiGame.specialTech.gameObject.SetActive(false);
                    game.ResetGame();
                    break;
                case AdRewardType.TVBoost:
                    game.gameData.AddTVBoost(tvBoostSeconds);
                    game.uiGame.ShowBoost(true);
                    game.uiGame.tvPanel.BoostTimer();
                    break;
            }
        }
    }
}
