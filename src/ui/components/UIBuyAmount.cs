using UnityEngine;
using UnityEngine.UI;
using TMPro;

using meldenex.utils;
using meldenex.control;
using meldenex.ui;
using meldenex.ui.panels;


namespace meldenex.ui.components
{
    /// <summary>
    /// Selects the purchase amount with five toggles and sends the chosen value to
    /// GameControl.SetBuyAmount. In the normal mode the toggles send 1, 10, 100, 250 and 1000. The
    /// mode button switches to a set that sends 1, -2, -4, -10 and -100, labelled "1", "2x", "4x",
    /// "10x" and "100x". It then resends the current choice. The chosen toggle's label is lowered
    /// and its ChoicesSelected image is hidden, while the others are raised and show theirs.
    /// </summary>
    public class UIBuyAmount : MonoBehaviour
    {
        public Button ChangeMode;
        public Toggle[] Choices;

        public TextMeshProUGUI[] ChoicesLabels;

        public Image[] ChoicesSelected;

        /// <summary>
        /// Both tables are indexed by toggle position, so Choices may hold at most five toggles.
        /// Mode2 writes label indices 0 to 4, so five labels are required.
        /// </summary>
        private static int[] Amounts = new int[5] { 1, 10, 100, 250, 1000 };
        private static int[] AmountsAlt = new int[5] { 1, -2, -4, -10, -100 };

        private bool altMode;

        private void Awake()
        {
            for (int i = Choices.Length - 1; i >= 0; i--)
            {
                Choices[i].onValueChanged.AddListener(OnChange);
            }

            ChangeMode.onClick.AddListener(OnChangeMode);

            altMode = false;
            Mode1();
        }

        public void ResetUI()
        {
            altMode = false;
            Mode1();
            // The first toggle is switched on and all the others are switched off. OnChange then
            // pushes that first amount, 1, without depending on the toggles' own events.
            Choices[0].isOn = true;

            for (int i = Choices.Length - 1; i >= 1; i--)
            {
                Choices[i].isOn = false;
            }

            OnChange(true);
        }

        private void OnChangeMode()
        {
            altMode = !altMode;

            if(altMode)
            {
                Mode2();
            }
            else
            {
                Mode1();
            }

            // Resending the selection lets the amount follow the new mode at once. For example,
            // with the third toggle on, switching modes sends -4 in place of 100.
            OnChange(true);
        }

        private void Mode1()
        {
            for (int i = Choices.Length - 1; i >= 0; i--)
            {
                ChoicesLabels[i].text = Amounts[i].ToString();
            }
        }

        private void Mode2()
        {
            ChoicesLabels[0].text = "1";
            ChoicesLabels[1].text = "2x";
            ChoicesLabels[2].text = "4x";
            ChoicesLabels[3].text = "10x";
            ChoicesLabels[4].text = "100x";
        }

        /// <summary>
        /// The toggle event passes the toggle's new state. A toggle turning off does nothing here,
        /// because the toggle turning on makes its own call. If several toggles are on, the loop
        /// runs downward, so the lowest index is sent last and wins. With toggles 1 and 3 on in
        /// normal mode, 250 is sent and then 10.
        /// </summary>
        public void OnChange(bool changed)
        {
            if (changed)
            {
                Toggle toggle;
                for (int i = Choices.Length - 1; i >= 0; i--)
                {
                    toggle = Choices[i];
                    ChoicesSelected[i].enabled = !toggle.isOn;

                    if (toggle.isOn)
                    {
                        if(altMode)
                        {
                            GameControl.game.SetBuyAmount(AmountsAlt[i]);
                        }
                        else
                        {
                            GameControl.game.SetBuyAmount(Amounts[i]);
                        }
                        
                        // The selected label sits at y = -4 and the unselected labels sit at y =
                        // 2.
                        ChoicesLabels[i].rectTransform.anchoredPosition = new Vector2(0, -4);
                    }
                    else
                    {
                        ChoicesLabels[i].rectTransform.anchoredPosition = new Vector2(0, 2);
                    }
                }
            }
        }
    }
}
