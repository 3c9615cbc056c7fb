/*
 * Sets up Unity IAP from the default product catalog and turns purchase and restore results into
 * saved DataManager flags and dialogs. Awake starts initialization, and UnityPurchasing then calls
 * back either OnInitialized, which stores the controller and extension provider in the static
 * fields that IsInitialized checks, or OnInitializeFailed. OnBuy starts a purchase whose outcome
 * arrives in ProcessPurchase or OnPurchaseFailed. OnRestore asks the store to restore transactions
 * and grants rewards from receipts. Most dialogs end by calling CanvasCtrl.OnCallBackIAP when
 * MainSceneData and its CanvasCtrl exist, and each failure dialog is shown after
 * Tool.Utility.OnIndicatorStop.
 */
using UnityEngine.Purchasing;
using UnityEngine;
using Brimelin.Base;
using Brimelin.Enum;

namespace Brimelin.Manager
{
    public class IAPManager : BaseSingletonMonoBehaviour<IAPManager>, IStoreListener
    {
        /// <summary>
        /// Static, and null until OnInitialized runs. Both fields must be set for IsInitialized to
        /// be true.
        /// </summary>
        public static IStoreController StoreController;
        public static IExtensionProvider StoreExtensionProvider;

        /// <summary>
        /// True only while a restore started by OnRestore is pending, so ProcessPurchase calls that
        /// arrive meanwhile skip granting and dialogs. The restore callback clears it and grants
        /// from receipts instead.
        /// </summary>
        private bool m_isRestore;

        protected override void Awake()
        {
            base.Awake();
            InitializePurchasing();
        }

        private static bool IsInitialized
        {
            get
            {
                return StoreController != null && StoreExtensionProvider != null;
            }
        }

        private void InitializePurchasing()
        {
            // Returns early once initialized, so the retries made from OnBuy and OnRestore do
            // nothing after a successful setup.
            if (IsInitialized) { return; }
            
            var module = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
            if (Tool.Utility.IsEditor) { module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser; }
            var builder = ConfigurationBuilder.Instance(module);

            if (Tool.Utility.IsAndroid)
            {
                builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
            }

            var catalog = ProductCatalog.LoadDefaultCatalog();

            // Products that have store-specific IDs are registered with that per-store mapping;
            // the rest are registered under their catalog id alone.
            foreach (var product in catalog.allProducts)
            {
                if (product.allStoreIDs.Count > 0)
                {
                    var ids = new IDs();
                    foreach (var storeID in product.allStoreIDs)
                    {
                        ids.Add(storeID.id, storeID.store);
                    }
                    builder.AddProduct(product.id, product.type, ids);
                }
                else
                {
                    builder.AddProduct(product.id, product.type);
                }
            }
            // Asynchronous: the result arrives later in OnInitialized or OnInitializeFailed, so
            // IsInitialized stays false until then.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// 購入処理
        /// </summary>
        /// <param name="id">商品ID</param>
        public void OnBuy(string id)
        {
            if (IsInitialized)
            {
                var product = StoreController.products.WithID(id);
                // WithID can return null for an unknown id, and a known product may still be
                // unavailable. Both cases show the failure dialog instead of starting a purchase.
                if (product != null && product.availableToPurchase)
                {
                    StoreController.InitiatePurchase(product);
                }
                else
                {
                    Tool.Utility.OnIndicatorStop();
                    DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                    DialogManager.Instance.ShowSubmitDialog(title: "購入に失敗しました。", comment: "通信状況を確認してください。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                }
            }
            else
            {
                Tool.Utility.OnIndicatorStop();
                DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                DialogManager.Instance.ShowSubmitDialog(title: "購入に失敗しました。", comment: "通信状況を確認してください。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                // Retries initialization after showing the dialog, so a later OnBuy can succeed
                // once the store answers.
                InitializePurchasing();
            }
        }

        /// <summary>
        /// 復元処理
        /// </summary>
        public void OnRestore()
        {
            if (!IsInitialized)
            {
                Tool.Utility.OnIndicatorStop();
                DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                DialogManager.Instance.ShowSubmitDialog(title: "復元に失敗しました。", comment: "通信状況を確認してください。", (isSubmit) => { Debug.Log("submited!"); if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                InitializePurchasing();
                return;
            }

            // Set before RestoreTransactions so that any ProcessPurchase arriving during the
            // restore leaves rewards to the receipt loop below.
            m_isRestore = true;
            var appleExtensions = StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Runs when the store reports the restore result: it stops the indicator, clears
            // m_isRestore, and shows a success or failure dialog.
            appleExtensions.RestoreTransactions((result) =>
            {
                Tool.Utility.OnIndicatorStop();
                m_isRestore = false;
                if (result)
                {
                    DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                    DialogManager.Instance.ShowSubmitDialog(title: "復元に成功しました。", delegate (bool isSubmit)
                    {
                        Debug.Log("submited!");
                        if (StoreController != null)
                        {
                            // Receipts map to flags as follows: purchase_1 to purchase_3 set both
                            // IsFundraisingBought and IsDisableAds, and purchase_5 sets only
                            // IsDisableAds. purchase_4 is not matched, so it grants nothing on
                            // restore.
                            foreach (var product in StoreController.products.all)
                            {
                                if (product.hasReceipt)
                                {
                                    switch (product.definition.id)
                                    {
                                        case "purchase_1":
                                        case "purchase_2":
                                        case "purchase_3":
                                            DataManager.IsFundraisingBought = true;
                                            DataManager.IsDisableAds = true;
                                            break;
                                        case "purchase_5":
                                            DataManager.IsDisableAds = true;
                                            break;
                                    }
                                }
                            }
                        }
                        GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP();
                    });
                }
                else
                {
                    DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                    DialogManager.Instance.ShowSubmitDialog(title: "復元に失敗しました。", comment: "通信状況を確認してください。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                }
            });
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Purchase OnInitialized Success.");
            StoreController = controller;
            StoreExtensionProvider = extensions;
            var appleExtensions = StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restores on every successful initialization and applies the same receipt mapping as
            // OnRestore, but shows no dialog and does not set m_isRestore.
            appleExtensions.RestoreTransactions((result) =>
            {
                if (result)
                {
                    foreach (var product in StoreController.products.all)
                    {
                        if (product.hasReceipt)
                        {
                            switch (product.definition.id)
                            {
                                case "purchase_1":
                                case "purchase_2":
                                case "purchase_3":
                                    DataManager.IsFundraisingBought = true;
                                    DataManager.IsDisableAds = true;
                                    break;
                                case "purchase_5":
                                    DataManager.IsDisableAds = true;
                                    break;
                            }
                        }
                    }
                }
            });
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchase OnInitialized Failed:" + error);

            //ここで購入画面を閉じる。
            if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); }
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Debug.Log("Purchase Buy Success");
            Tool.Utility.OnIndicatorStop();
            // Skipped entirely while a restore started by OnRestore is pending.
            if (!m_isRestore)
            {
                switch (args.purchasedProduct.definition.id)
                {
                    case "purchase_1":
                    case "purchase_2":
                    case "purchase_3":
                        DataManager.IsDisableAds = true;
                        DataManager.IsFundraisingBought = true;
                        // The thank-you dialog appears only when the current event is ENDING;
                        // otherwise the flags are saved silently.
                        if (GameManager.CurrentGameEvent == GameEventEnum.ENDING)
                        {
                            DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                            DialogManager.Instance.ShowSubmitDialog(title: "応援ありがとうございます！", comment: "次回作にご期待ください。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                        }
                        break;
                    case "purchase_4":
                        // Adds 3 to the stored count, for example 0 becomes 3, and always shows a
                        // dialog.
                        DataManager.CurrentHintKeyCount += 3;
                        DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                        DialogManager.Instance.ShowSubmitDialog(title: "ご購入ありがとうございます！", comment: "鍵が3つ追加されます。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                        break;
                    case "purchase_5":
                        DataManager.IsDisableAds = true;
                        // The confirmation dialog appears only during the HINT event.
                        if (GameManager.CurrentGameEvent == GameEventEnum.HINT)
                        {
                            DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
                            DialogManager.Instance.ShowSubmitDialog(title: "ご購入ありがとうございます！", comment: "広告が削除されました。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
                        }
                        break;
                }
            }
            // Complete is returned for every product, including during a restore, so the store
            // treats each transaction as finished.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // Stops the indicator and shows the same failure dialog whatever the failureReason.
            Tool.Utility.OnIndicatorStop();
            DialogManager.Instance.SetLabel(labelPlus: "Ok", labelMinus: "No", labelCancel: "Close");
            DialogManager.Instance.ShowSubmitDialog(title: "購入に失敗しました。", comment: "通信状況を確認してください。", (isSubmit) => { if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null) { GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP(); } });
        }
    }
}
