/*
 * Sets up an in-app purchase button from its PurchaseID: once the store is ready it finds the
 * matching product, writes a label with the localized price, and wires a click that plays the
 * button clip, locks canvas buttons and starts the purchase through IAPManager. Products already
 * bought, or ad removal already applied, get a disabled button instead.
 */
using Brimelin.Enum;
using Brimelin.Manager;
using Brimelin.Tool;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPButtonUIController : MonoBehaviour {
	[SerializeField]
	private string PurchaseID = null;
	private Text PriceText = null;

	/// <summary>
	/// With no store controller or product list yet, the button is disabled and no listener is
	/// wired.
	/// </summary>
	private void Start() {
		if (IAPManager.StoreController == null) {
			GetComponent<Button>().interactable = false;
			return;
		}
		if (IAPManager.StoreController.products == null) {
			GetComponent<Button>().interactable = false;
			return;
		}
		// Only the first product whose id matches is used; if none matches, the button keeps its
		// scene setup.
		foreach (Product product in IAPManager.StoreController.products.all) {
			if (product.definition.id == PurchaseID) {
				switch (PurchaseID) {
					case "purchase_1":
					case "purchase_2":
					case "purchase_3":
						if (DataManager.IsFundraisingBought) {
							transform.GetChild(0).GetComponent<Text>().text = string.Empty;
							GetComponent<Button>().interactable = false;
						}
						else {
							transform.GetChild(0).GetComponent<Text>().text = "『 " + product.metadata.localizedPrice + "<size=40> 円</size> 』";
							GetComponent<Button>().interactable = true;
							// Listeners added at runtime are cleared first so a repeat Start
							// cannot stack several purchase calls on one click.
							GetComponent<Button>().onClick.RemoveAllListeners();							
							GetComponent<Button>().onClick.AddListener(() => {
								GetComponent<Animation>().Play("BtnClick");
								if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null)
									GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
								IAPManager.I.OnBuy(PurchaseID);
							});
						}
						break;
					case "purchase_4":
						transform.GetChild(0).GetComponent<Text>().text = "『" + product.metadata.localizedPrice + "<size=90>円</size><size=90>で</size><size=145>鍵</size><size=90>を</size>3<size=90>つ</size><size=110>買</size><size=90>う</size>』";
						GetComponent<Button>().interactable = true;
						GetComponent<Button>().onClick.RemoveAllListeners();
						GetComponent<Button>().onClick.AddListener(() => {
							GetComponent<Animation>().Play("BtnClick");
							GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(false);
							GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
							IAPManager.I.OnBuy(PurchaseID);
						});
						break;
					case "purchase_5":
						// Once ads are removed the button is disabled with a greyed label and no
						// purchase listener is added.
						if (DataManager.IsDisableAds) {
							GetComponent<Button>().interactable = false;
							transform.GetChild(0).GetComponent<Text>().text = "『広告削除済<size=60>み</size>』";
							transform.GetChild(0).GetComponent<Text>().color = Utility.Alpha + Color.black * 0.4f;
						}
						else {
							GetComponent<Button>().interactable = true;
							transform.GetChild(0).GetComponent<Text>().text = "『" + product.metadata.localizedPrice + "<size=60>円</size><size=60>で</size>広告<size=60>を</size>消<size=60>す</size>』";
							GetComponent<Button>().onClick.RemoveAllListeners();
							GetComponent<Button>().onClick.AddListener(() => {
								GetComponent<Animation>().Play("BtnClick");
								if (GameManager.MainSceneData != null && GameManager.MainSceneData.CanvasCtrl != null)
									GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
								IAPManager.I.OnBuy(PurchaseID);
							});
						}
						break;
				}
				break;
			}
		}
	}
}
