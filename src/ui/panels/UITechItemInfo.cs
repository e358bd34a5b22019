/*
 * Opens an info window for one resource type from the current map's tech values. It shows the
 * icon, title, base cost and base value. For crafted resources it also shows the icon and quantity
 * of one or two ingredients read through FactoryResource. Setup does all the work and shows the
 * panel at the end.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using meldenex.control;
using meldenex.data;
using meldenex.resources;

namespace meldenex.ui.panels
{
    public class UITechItemInfo : UIWindow
    {
        public Image icon;
        public TextMeshProUGUI title;
        public TextMeshProUGUI cost;
        public TextMeshProUGUI moneyps;
        public Button Close;

        public GameObject Materials;

        public Image Material1;
        public Image Material2;
        public TextMeshProUGUI MaterialAmount1;
        public TextMeshProUGUI MaterialAmount2;

        private const string CostC = "Cost: ";

        /// <summary>
        /// The resource shown by the last Setup, kept until the next call.
        /// </summary>
        private Resource value;

        void Awake()
        {
            this.Close.onClick.AddListener(CloseWindow);
        }

        public override void CloseWindow()
        {
            base.CloseWindow();
            this.gameObject.SetActive(false);
        }

        public void Setup(ResourceType TechType)
        {
            OpenWindow();
           
            this.icon.sprite = GameControl.game.values.resourceIcons.ResolveType(TechType);
            // TechType must have an entry in the current map's tech resources.
            this.value = GameControl.game.map.mapValues.techValues.resources[TechType];

            // The title comes from the resource's own type name passed through TypeUtil, not from
            // the TechType argument.
            this.title.text = meldenex.utils.TypeUtil.GetTypeString(value.type.ToString());
            this.cost.text = CostC + meldenex.utils.Formater.FormatNumber(value.baseCost, false);
            this.moneyps.text = meldenex.utils.Formater.FormatNumber(value.baseValue, true);

            // For resources that are not crafted, the ingredient group is only hidden, so its
            // images keep whatever an earlier crafted Setup wrote.
            this.Materials.gameObject.SetActive(value.crafted);
            if (value.crafted)
            {
                // A crafted resource is assumed to be a FactoryResource; otherwise the cast is null and
                // the next line throws.
                FactoryResource craftedResource = value as FactoryResource;
                this.Material1.sprite = GameControl.game.values.resourceIcons.ResolveType(craftedResource.ingredient1.type);
                this.MaterialAmount1.text = craftedResource.ingredient1.quantity.ToString();

                // The second slot is switched on or off on every call, so a single-ingredient
                // resource never shows leftovers from an earlier two-ingredient one.
                if(craftedResource.doubleIngredients)
                {
                    this.Material2.gameObject.SetActive(true);
                    this.MaterialAmount2.gameObject.SetActive(true);

                    this.Material2.sprite = GameControl.game.values.resourceIcons.ResolveType(craftedResource.ingredient2.type);
                    this.MaterialAmount2.text = craftedResource.ingredient2.quantity.ToString();
                }
                else
                {
                    this.Material2.gameObject.SetActive(false);
                    this.MaterialAmount2.gameObject.SetActive(false);
                }
            }

            this.gameObject.SetActive(true);
        }
    }


}
