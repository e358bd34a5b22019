using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using GooglePlayGames;
using meldenex.data;

namespace meldenex.control.platforms
{
    /// <summary>
    /// Android: device login then Google Play sign-in, and the store's cola and pack products.
    /// </summary>
    public class AndroidControl : MonoBehaviour, IPlatform, IStoreListener
    {
        public static AndroidControl android;

        /// <summary>
        /// Store ids are this prefix plus the item name UIStore passes, e.g. "cola30".
        /// </summary>
        private const string storePrefix = "com.dorronix.rvtih.";
        private static readonly string[] items = { "cola30", "cola60", "cola130", "cola350", "cola850", "cola3100", "specialpack1", "specialpack2" };

        public Product[] products = new Product[0];

        private IStoreController storeController;

        public bool isGuest { get; set; }
        public bool isConnected { get; set; }
        public PlatformType type { get { return PlatformType.Android; } }

        void Awake()
        {
            android = this;
            // The rewarded video ads live on the same object as the platform.
            gameObject.AddComponent<AndroidAdsControl>();

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string item in items) {
                builder.AddProduct(storePrefix + item, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void Login()
        {
            // Device login comes first; GameSparksControl chains LoginGP after it succeeds.
            GameControl.game.gameSparks.LoginAndroid();
        }

        /// <summary>
        /// The device is already logged in, so a failed Google sign-in still finishes the login,
        /// as a guest.
        /// </summary>
        public void LoginGP()
        {
            isConnected = true;
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                isGuest = !success;
                if (success) {
                    GameControl.game.gameSparks.LoginGooglePlay();
                } else {
                    GameControl.game.gameSparks.FinishLoginSuccess();
                }
            });
        }

        /// <summary>
        /// No activity can be sent to the background here, so this is only logged.
        /// </summary>
        public void Minimize()
        {
            Debug.Log("Minimize");
        }

        /// <summary>
        /// Android players log in by device; there is no register form.
        /// </summary>
        public void ShowRegister()
        {
        }

        public void PurchaseItem(string item)
        {
            storeController.InitiatePurchase(storePrefix + item);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            products = controller.products.all;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogWarning("Store initialize failed: " + error);
        }

        /// <summary>
        /// The purchase stays pending until GameSparks has validated the Google receipt and granted
        /// the goods; only then is it confirmed to the store.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            Dictionary<string, object> receipt = Tiny.Json.Decode<Dictionary<string, object>>(product.receipt);
            Dictionary<string, object> payload = Tiny.Json.Decode<Dictionary<string, object>>((string)receipt["Payload"]);
            GameControl.game.gameSparks.GooglePlayValidatePurchace((string)payload["json"], (string)payload["signature"], (bool valid) => {
                if (valid) {
                    storeController.ConfirmPendingPurchase(product);
                } else {
                    Debug.LogWarning("Purchase not validated: " + product.definition.id);
                }
            });
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase failed: " + (product != null ? product.definition.id : string.Empty) + " " + reason);
        }
    }
}
