/*
 * Shows a launch pad's rocket count and the special cash a launch would earn, and locks the launch
 * button for one day after the last launch. Setup binds a pad and invalidates the cached count so
 * the next TickUpdate redraws it. The button opens a confirm dialog, and confirming opens the
 * reset panel and calls GameControl.game.LaunchRockets. TickUpdate logs any exception instead of
 * passing it on.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.industry;
using meldenex.ui.panels;
using meldenex.utils;

namespace meldenex.ui
{
	public class UILaunchPad : MonoBehaviour, ITickable
	{
		public LaunchPad launchPad;

		public TextMeshProUGUI rocketsToLaunch;
		public TextMeshProUGUI techPoints;
		public TextMeshProUGUI display;

		public Image Pressed;
        public Button Reset;
		public UIConfirm resetConfirm;
		public UIResetPanel resetPanel;

		/// <summary>
		/// Last rocket count drawn. Setup sets it to -1 so the next tick redraws.
		/// </summary>
		private long rockets;

		public void Awake()
		{
			this.Reset.onClick.AddListener(this.OnStartReset);
			this.Pressed.gameObject.SetActive(false);

			resetConfirm.confirmed += OnConfirmed;
			resetConfirm.gameObject.SetActive(false);

            display.text = string.Empty;
        }

		public void Setup(LaunchPad launchPad)
		{
			this.launchPad = launchPad;
			rockets = -1;
			// The launch button stays hidden until TickUpdate decides otherwise.
			this.ResetButtons();
		}

		private void OnStartReset()
        {
            resetConfirm.gameObject.SetActive(true);
        }

		private void OnConfirmed()
        {
            this.resetConfirm.gameObject.SetActive(false);
            this.Reset.gameObject.SetActive(false);
			this.Pressed.gameObject.SetActive(true);
            this.resetPanel.Open(this.launchPad);
            GameControl.game.LaunchRockets(this.launchPad);
        }

        public void Clear()
        {
            if (launchPad != null)
            {
                launchPad = null;
            }
        }

        private void ResetButtons()
        {
            this.Reset.gameObject.SetActive(false);
            this.Pressed.gameObject.SetActive(true);
        }

        //==================================================================================================================================================================
        // TICK UPDATE
        public void TickUpdate()
        {
            try
            {
                if (launchPad == null)
                {
                    return;
                }
                // Counts are redrawn only when the rocket total changes.
                if (launchPad.rockets != rockets)
                { 
                    if (launchPad.rockets > 0)
                    {
                        var tps = 0.0;

                        // A reward is computed only on Earth, so other areas show "+0". Example: 4
                        // rockets at 2.5 per rocket gives 10.
                        switch (GameControl.game.map.mapArea)
                        {
                            case meldenex.data.MapAreaType.Earth:
                                {
                                    tps = launchPad.rockets * GameControl.game.map.mapValues.SpecialCashPerRocket;
                                }
                                break;
                        }

                        this.rocketsToLaunch.text = Formater.FormatNumber(launchPad.rockets, true);
                        this.techPoints.text = "+" + Formater.FormatNumber(tps, true);
                        this.Reset.gameObject.SetActive(true);
                        this.Pressed.gameObject.SetActive(false);
                    }
                    else
                    {
                        this.rocketsToLaunch.text = "0";
                        this.techPoints.text = "+0";
                        this.ResetButtons();
                    }
                    rockets = launchPad.rockets;
                }

                TimeSpan time = DateTime.Now - launchPad.lastLaunch;

                // A Days value of 0 means under 24 hours have passed. The remaining time is then
                // lastLaunch plus one day minus now, so a launch 20 hours ago shows "4h 0m".
                if (time.Days < 1)
                {
                    time = (launchPad.lastLaunch + TimeSpan.FromDays(1)) - DateTime.Now;
                    display.text = "Next Launch in: " + time.Hours + "h " + time.Minutes + "m";
                    // The lock overrides the count-based button state set above.
                    this.ResetButtons();
                }
                else
                {
                    display.text = "Press to Launch Rockets!";
                    // Once the lock has passed, the button follows the rocket count again.
                    this.Reset.gameObject.SetActive(launchPad.rockets > 0);
                    this.Pressed.gameObject.SetActive(launchPad.rockets <= 0);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogError(e.StackTrace);
            }
        }
    }
}
