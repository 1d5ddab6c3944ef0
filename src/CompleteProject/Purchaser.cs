/*
 * Registers eight consumable products with Unity IAP, starts purchases on request, and sends each
 * completed purchase's id and receipt to the game server. Start runs initialization once, and
 * OnInitialized stores the controller and extension provider in static fields. IsInitialized
 * checks those fields before BuyProductID or RestorePurchases does anything. After BuyConsumable
 * starts a purchase, the store answers asynchronously through ProcessPurchase, which posts through
 * the helper given to setWWWHelper, or through OnPurchaseFailed, which shows a popup. The optional
 * go_Loading overlay is shown while initialization or a purchase is pending and is hidden in the
 * matching callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace CompleteProject
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Generic product ids. Each one is the definition id registered with the builder and the
        /// value ProcessPurchase matches against, and BuyConsumable expects one of these strings.
        /// </summary>
        private static string kProductIDConsumable60 = "1000won";
        private static string kProductIDConsumable210 = "3000won";
        private static string kProductIDConsumable640 = "10000won";
        private static string kProductIDConsumable1100 = "30000won";
        private static string kProductIDConsumable2300 = "50000won";
        private static string kProductIDConsumableNewbieSet = "newbie_set";
        private static string kProductIDConsumableProSet = "pro_set";
        private static string kProductIDConsumableVeteranSet = "veteran_set";

        /// <summary>
        /// Apple App Store ids, paired one to one with the generic ids above and identical to them.
        /// </summary>
        private static string kProductNameAppleConsumable60 = "1000won";
        private static string kProductNameAppleConsumable210 = "3000won";
        private static string kProductNameAppleConsumable640 = "10000won";
        private static string kProductNameAppleConsumable1100 = "30000won";
        private static string kProductNameAppleConsumable2300 = "50000won";
        private static string kProductNameAppleConsumableNewbieSet = "newbie_set";
        private static string kProductNameAppleConsumableProSet = "pro_set";
        private static string kProductNameAppleConsumableVeteranSet = "veteran_set";

        /// <summary>
        /// Google Play ids, likewise identical to the generic ids, so both stores use the same
        /// identifier for each product.
        /// </summary>
        private static string kProductNameGooglePlayConsumable60 = "1000won";
        private static string kProductNameGooglePlayConsumable210 = "3000won";
        private static string kProductNameGooglePlayConsumable640 = "10000won";
        private static string kProductNameGooglePlayConsumable1100 = "30000won";
        private static string kProductNameGooglePlayConsumable2300 = "50000won";
        private static string kProductNameGooglePlayConsumableNewbieSet = "newbie_set";
        private static string kProductNameGooglePlayConsumableProSet = "pro_set";
        private static string kProductNameGooglePlayConsumableVeteranSet = "veteran_set";

        /// <summary>
        /// These are static, so once one instance has initialized, a later instance sees them set
        /// and skips initialization in Start.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        /// <summary>
        /// ProcessPurchase uses this without a null check for all eight product ids, so
        /// setWWWHelper must run before a purchase is delivered.
        /// </summary>
        private WWWHelper wwwHelper;

        /// <summary>
        /// Optional overlay. Its first child must carry a Text component, because the status
        /// message is written there.
        /// </summary>
        public GameObject go_Loading;

        void Start()
        {
            // Start checks only the controller; InitializePurchasing checks both fields again.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            // Returning once both fields are set keeps the products from being registered a second
            // time.
            if (IsInitialized())
            {
                return;
            }

            // The overlay stays visible until OnInitialized hides it.
            if (go_Loading != null)
            {
                go_Loading.SetActive(true);
                go_Loading.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "결제 모듈 초기화 중...");
            }

            // Each AddProduct call maps one generic id to its App Store and Google Play ids as a
            // consumable. For example, "1000won" maps to "1000won" on both stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(kProductIDConsumable60, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumable60, AppleAppStore.Name },
                { kProductNameGooglePlayConsumable60, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumable210, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumable210, AppleAppStore.Name },
                { kProductNameGooglePlayConsumable210, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumable640, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumable640, AppleAppStore.Name },
                { kProductNameGooglePlayConsumable640, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumable1100, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumable1100, AppleAppStore.Name },
                { kProductNameGooglePlayConsumable1100, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumable2300, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumable2300, AppleAppStore.Name },
                { kProductNameGooglePlayConsumable2300, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumableNewbieSet, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumableNewbieSet, AppleAppStore.Name },
                { kProductNameGooglePlayConsumableNewbieSet, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumableProSet, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumableProSet, AppleAppStore.Name },
                { kProductNameGooglePlayConsumableProSet, GooglePlay.Name },
            });

            builder.AddProduct(kProductIDConsumableVeteranSet, ProductType.Consumable, new IDs()
            {
                { kProductNameAppleConsumableVeteranSet, AppleAppStore.Name },
                { kProductNameGooglePlayConsumableVeteranSet, GooglePlay.Name },
            });


            // Initialization is asynchronous and reports back through OnInitialized or
            // OnInitializeFailed. Until OnInitialized runs, IsInitialized returns false and
            // BuyProductID shows the not-initialized popup.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            // Both fields are assigned together in OnInitialized, so in practice they are either
            // both set or both null.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void setWWWHelper(WWWHelper wwwHelper)
        {
            this.wwwHelper = wwwHelper;
        }

        /// <summary>
        /// Entry point for UI code. The argument must be one of the kProductID strings, for example
        /// "newbie_set".
        /// </summary>
        public void BuyConsumable(string kProductIDConsumable)
        {
            BuyProductID(kProductIDConsumable);
        }

        void BuyProductID(string productId)
        {
            try
            {
                if (IsInitialized())
                {
                    // The persistent flag is written to 1 before the product lookup, so it is set
                    // even when the product turns out to be missing or unavailable.
                    PlayerPrefs.SetInt("it_DevilGoldBuying", 1);

                    // The lookup uses the generic id, not a store-specific one.
                    Product product = m_StoreController.products.WithID(productId);

                    if (product != null && product.availableToPurchase)
                    {
                        // InitiatePurchase returns at once. The result arrives later in
                        // ProcessPurchase or OnPurchaseFailed, and both of them hide the overlay
                        // shown next.
                        m_StoreController.InitiatePurchase(product);
                        
                        if (go_Loading != null)
                        {
                            go_Loading.SetActive(true);
                            go_Loading.transform.GetChild(0).GetComponent<Text>().text = Language.getWord(Language.Scene.Prefabs, "결제 완료 중...\r\n게임을 끄지 말아 주세요!");
                        }
                    }
                    else
                    {
                        // The popup is parented under the scene object named "UI". This branch
                        // runs for an unknown id or a product the store marks unavailable.
                        GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                        popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "결재실패"), "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", "확인");
                    }
                }
                else
                {
                    GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                    popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "결재실패"), Language.getWord(Language.Scene.Prefabs, "초기화 미확인\r\n잠시 후 다시 시도해 주세요"), Language.getWord(Language.Scene.Prefabs, "확인"));
                }
            }
            catch (Exception)
            {
                // Any exception thrown during the lookup, the purchase start or the popups above
                // ends here. The exception itself is discarded, and only a generic popup is shown.
                GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
                popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "결재실패"), Language.getWord(Language.Scene.Prefabs, "구매 중 예외가 발생했습니다"), Language.getWord(Language.Scene.Prefabs, "확인"));
            }
        }

        /// 복원 구매. 구글은 앱 재설치시 구매버튼을 눌러 이전 구매내역을 복원하는 기능이 없고, 자동으로 되는듯 하다. 
        public void RestorePurchases()
        {
            // If StoreController has not been initiated ...
            if (!IsInitialized())
            {
                // Returns silently, with no popup, when the store is not initialized.
                return;
            }

            // Only iPhone and macOS players restore explicitly; on any other platform this method
            // does nothing. The restore callback ignores its result.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
            {
                IAppleExtensions apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                });
            }
        }

        /// 초기화가 성공했을때 
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            if (go_Loading != null)
            {
                // Hides the overlay shown by InitializePurchasing.
                go_Loading.SetActive(false);
            }
           
            // 초기화 Stpre Controller Extensions는 나중에 사용될것이다.  
            m_StoreController = controller;
            // Once both fields are assigned, IsInitialized returns true and purchases become
            // possible.
            m_StoreExtensionProvider = extensions;
        }

        /// 초기화가 실패했을때 
        public void OnInitializeFailed(InitializationFailureReason error)
        {
        }

        /// <summary>
        /// Called by Unity IAP for each delivered purchase. All eight branches do the same thing:
        /// they post the product id as st_DevilGoldId and the raw store receipt as st_Receipt to
        /// DevilGoldBuy_v3. An id that matches no branch is posted nowhere.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (go_Loading != null)
            {
                go_Loading.SetActive(false);
            }

            // Ordinal comparison is exact and case-sensitive. For example, "3000won" matches the
            // second branch, but "3000Won" matches none.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable60, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                // The receipt string is passed to the server exactly as the store provides it.
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable210, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable640, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable1100, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable2300, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);

            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableNewbieSet, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableProSet, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumableVeteranSet, StringComparison.Ordinal))
            {
                WWWForm wwwFormReceive = new WWWForm();
                wwwFormReceive.AddField("st_DevilGoldId", args.purchasedProduct.definition.id);
                wwwFormReceive.AddField("st_Receipt", args.purchasedProduct.receipt);
                wwwHelper.post("DevilGoldBuy_v3", null, true, wwwFormReceive);
            }

            // Complete is returned for every id, matched or not. This tells Unity IAP the
            // consumable transaction is finished, so it will not be delivered again.
            return PurchaseProcessingResult.Complete;
        }

        public void getState()
        {
        }

        /// <summary>
        /// Called when a purchase started by BuyProductID fails or is cancelled.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            if (go_Loading != null)
            {
                go_Loading.SetActive(false);
            }

            // The same popup appears for every failure; both the product and the failure reason
            // are ignored.
            GameObject popup = Instantiate(Resources.Load("Prefabs/UIs/Popup")) as GameObject;
            popup.GetComponent<PopupControl>().setData(PopupControl.Mode.NoClose, GameObject.Find("UI").transform, Language.getWord(Language.Scene.Prefabs, "결제 실패"), Language.getWord(Language.Scene.Prefabs, "결제에 실패했습니다"), Language.getWord(Language.Scene.Prefabs, "확인"));
        }
    }
}
