/*
 * Runs a help window with ten pages, each tied to a toggle. Turning a toggle on calls ShowPage,
 * which hides every page, shows the chosen one, then rebuilds the layout and scrolls back to the
 * top. Open either shows the window at a given page or closes it if it is already active. Awake
 * must run first, because it builds the pages array that HidePages loops over.
 */
using meldenex.utils;
using UnityEngine;
using UnityEngine.UI;

namespace meldenex.ui.panels
{
    public class UIHelp : UIWindow
    {
        public Button Close;
        public ScrollRect HelpScroll;
        public VerticalLayoutGroup VList;

        public Toggle HowToPlay;
        public Toggle Hints;
        public Toggle MainScreen;
        public Toggle Create;
        public Toggle Extractor;
        public Toggle Factory;
        public Toggle Transportation;
        public Toggle Cities;
        public Toggle Fabricator;
        public Toggle Progress;

        public GameObject PageHowToPlay;
        public GameObject PageHints;
        public GameObject PageMainScreen;
        public GameObject PageCreate;
        public GameObject PageExtractor;
        public GameObject PageFactory;
        public GameObject PageTransportation;
        public GameObject PageCities;
        public GameObject PageFabricator;
        public GameObject PageProgress;

        private GameObject[] pages;

        /// <summary>
        /// Counter and page count for HidePages; pL is set once in Awake to the array length, ten.
        /// </summary>
        int pI;
        int pL;

        public UIHelp()
        {
        }

        public void Awake()
        {
            Close.onClick.AddListener(CloseWindow);

            pages = new[] { PageHowToPlay, PageHints, PageMainScreen, PageCreate, PageExtractor, PageFactory, PageTransportation, PageCities,
                PageFabricator,PageProgress};

            pL = pages.Length;

            // Each listener reacts only when its toggle turns on, so the toggle being switched off
            // in a group does not trigger a second page change.
            HowToPlay.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.HowToPlay); } });
            Hints.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Hints); } });
            MainScreen.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.MainScreen); } });
            Create.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Create); } });
            Extractor.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Extractor); } });
            Factory.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Factory); } });
            Transportation.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Transportation); } });
            Cities.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Cities); } });
            Fabricator.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Fabricator); } });
            Progress.onValueChanged.AddListener((bool on) => { if (on) { ShowPage(HelpType.Progress); } });
        }

        /// <summary>
        /// Acts as a toggle, with the how-to-play page as the default. When the window is hidden,
        /// the page is chosen before the object becomes active, so it appears with the right
        /// content.
        /// </summary>
        public void Open(HelpType type = HelpType.HowToPlay)
        {
            if (!gameObject.activeSelf)
            {
                ShowPage(type);
                gameObject.SetActive(true);
                OpenWindow();
            }
            else
            {
                CloseWindow();
            }
        }

        private void ShowPage(HelpType type)
        {
            // All pages are hidden first so that exactly one is left visible; a type missing from
            // the switch leaves every page hidden.
            HidePages();

            switch (type)
            {
                case HelpType.HowToPlay:
                    PageHowToPlay.SetActive(true);
                    break;
                case HelpType.Hints:
                    PageHints.SetActive(true);
                    break;
                case HelpType.MainScreen:
                    PageMainScreen.SetActive(true);
                    break;
                case HelpType.Create:
                    PageCreate.SetActive(true);
                    break;
                case HelpType.Extractor:
                    PageExtractor.SetActive(true);
                    break;
                case HelpType.Factory:
                    PageFactory.SetActive(true);
                    break;
                case HelpType.Transportation:
                    PageTransportation.SetActive(true);
                    break;
                case HelpType.Cities:
                    PageCities.SetActive(true);
                    break;
                case HelpType.Fabricator:
                    PageFabricator.SetActive(true);
                    break;
                case HelpType.Progress:
                    PageProgress.SetActive(true);
                    break;
            }


            // The layout is recalculated before scrolling because the new page changes the content
            // height, and a normalized position of 1 is the top of the scroll view.
            VList.CalculateLayoutInputVertical();
            HelpScroll.verticalNormalizedPosition = 1;
        }

        private void HidePages()
        {

            for (pI = pL - 1; pI >= 0; pI--)
            {
                pages[pI].SetActive(false);
            }
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            gameObject.SetActive(false);
        }
    }
}
