using System;
using System.Collections;
using UnityEngine;
using meldenex.ui;

namespace meldenex.control
{
    /// <summary>
    /// Time travel: runs the economy tick by tick for the given seconds, spread over a number of
    /// frames so the progress can be drawn. Tick is raised after each frame's share and Complete at
    /// the end. The cash the ticks made is only summed in earnedCash, which GameControl adds in one
    /// step when the warp completes.
    /// </summary>
    public class WarpControl
    {
        /// <summary>
        /// A warp of any length takes about this many frames.
        /// </summary>
        private const int Frames = 60;

        public event Action<WarpEventType> warpEvent;

        public int seconds;
        public int secondsPassed;
        public double earnedCash;

        private bool _warping;

        public void Jump(int seconds)
        {
            // A jump during a running warp lengthens it, and both end with the one Complete.
            if (_warping)
            {
                this.seconds += seconds;
                return;
            }

            this.seconds = seconds;
            secondsPassed = 0;
            earnedCash = 0;
            _warping = true;
            GameControl.game.StartCoroutine(Warp());
        }

        private IEnumerator Warp()
        {
            GameControl game = GameControl.game;

            while (secondsPassed < seconds)
            {
                // Each second is one economy tick as GameControl.Update runs it, with the train
                // stops it would rebuild on the next frame; the views are redrawn at the end.
                int end = Math.Min(seconds, secondsPassed + Math.Max(1, seconds / Frames));
                try
                {
                    for (; secondsPassed < end; secondsPassed++)
                    {
                        // The TV boost runs out on its tick, as it does live; TimeTraveled takes
                        // the warp's seconds off its time at the end.
                        if (game.gameData.tvBoost && secondsPassed >= game.gameData.boostTVTime)
                        {
                            game.gameData.boostGoldMultiplier = 1;
                        }
                        game.map.TickUpdate();
                        earnedCash += game.map.moneyPS;
                        game.map.UpdateTrainStops();
                    }
                }
                catch (Exception ex)
                {
                    // The failed second is skipped, so the warp still ends.
                    secondsPassed++;
                    game.gameSparks.LogError(ex.Message, ex.StackTrace);
                    Debug.LogError(ex.Message);
                    Debug.LogError(ex.StackTrace);
                }

                if (warpEvent != null)
                {
                    warpEvent(WarpEventType.Tick);
                }
                yield return null;
            }

            _warping = false;
            if (warpEvent != null)
            {
                warpEvent(WarpEventType.Complete);
            }
        }
    }
}
