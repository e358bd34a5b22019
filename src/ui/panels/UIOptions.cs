/*
 * Runs the options window. Awake wires the buttons, press handlers and toggles, sets the version
 * label and hides the new-game confirm. Open fills the stats text and sets each toggle from the
 * sound and display settings before showing the window. Changing a toggle writes the new value
 * straight back to those settings. New game goes through a confirm dialog, while the contact and
 * social buttons open external addresses through the system URL handler.
 */
using meldenex.control;
using meldenex.utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIOptions : UIWindow
    {
        public Toggle toggleSFX;
        public Toggle toggleMusic;
        public Toggle showIcons;
        public Toggle showNumbers;

        public Button Close;
        public Button NewGame;
        public Button SaveGame;

        public TextMeshProUGUI LastSaveLabel;
        public TextMeshProUGUI Stats;
        public TextMeshProUGUI version;

        public UIConfirm newGameConfirm;

        public PressHandler Contact;
        public PressHandler Twitter;
        public PressHandler FB;

        public UIOptions()
        {
        }

        public void Awake()
        {
            Close.onClick.AddListener(CloseWindow);
            NewGame.onClick.AddListener(OnConfirm);
            SaveGame.onClick.AddListener(OnSaveGame);

            Contact.OnPress.AddListener(OnContact);
            Twitter.OnPress.AddListener(OnTwitter);
            FB.OnPress.AddListener(OnFB);
            // The float is appended directly, so the label shows its default string form.
            version.text = "Rocket Valley Tycoon " + 0.59f;

            toggleSFX.onValueChanged.AddListener(OnSFXToggle);
            toggleMusic.onValueChanged.AddListener(OnMusicToggle);
            showIcons.onValueChanged.AddListener(OnShowIcons);
            showNumbers.onValueChanged.AddListener(OnShowNumbers);

            newGameConfirm.confirmed += OnNewGame;
            newGameConfirm.gameObject.SetActive(false);
        }

        private void OnSaveGame()
        {
            GameControl.game.SaveRemote();
        }

        private void OnConfirm()
        {
            newGameConfirm.gameObject.SetActive(true);
        }

        private void OnShowIcons(bool value)
        {
            GameControl.game.gameData.showIcons = value;
        }

        private void OnShowNumbers(bool value)
        {
            GameControl.game.gameData.showNumbers = value;
        }

        private void OnSFXToggle(bool value)
        {
            // A checked toggle means muted, the same meaning Open reads back from GetSoundMuted.
            SoundManager.SetSoundMuted(value);
        }

        private void OnMusicToggle(bool value)
        {
            SoundManager.SetMusicMuted(value);
        }

        public void Open()
        {
            OpenWindow();

            Stats.text = "Resets: " + GameControl.game.map.resets +
                "\nLife time cash:" + Formater.FormatNumber(GameControl.game.map.lifeTimeCash, true) +
                "\nCash Session:" + Formater.FormatNumber(GameControl.game.map.cashSession, true);

            // Setting isOn can raise onValueChanged, which writes the same value back to the
            // stored settings.
            toggleSFX.isOn = SoundManager.GetSoundMuted();
            toggleMusic.isOn = SoundManager.GetMusicMuted();
            showIcons.isOn = GameControl.game.gameData.showIcons;
            showNumbers.isOn = GameControl.game.gameData.showNumbers;

            gameObject.SetActive(true);
        }

        private void OnContact()
        {
            Application.OpenURL("mailto:info@studio.example?subject=Rocket%20Valley%20Tycoon");
        }

        private void OnTwitter()
        {
            Application.OpenURL("https://twitter.com/ExampleStudio");
        }

        private void OnFB()
        {
            Application.OpenURL("https://www.facebook.com/examplestudio/");
        }

        private void OnNewGame()
        {
            newGameConfirm.gameObject.SetActive(false);
            // The dialog is hidden first and the window closed last, after the new game has been
            // started.
            GameControl.game.NewGame();
            CloseWindow();
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
        }
    }
}
