/*
 * Runs the in-app store screen: it builds item entries from a SmartFoxServer data object, prepares
 * OpenIAB for the Google Play store, and carries each purchase from the click through server
 * verification to consumption. Purchase and inventory events reach it only while it is enabled,
 * since OnEnable subscribes the handlers and OnDisable removes them. A click shows a loader in the
 * Lobby or GamePlay scene, chosen by the loaded level name, and starts the OpenIAB purchase;
 * success posts the details to the item_buy web service, and a status of 1 hands the item to the
 * scene's UpdatePurchasedItem and consumes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System.Text;
using SimpleJSON;
using OnePF;

public class StoreScreen : MonoBehaviour
{
	static public StoreScreen instance;
	public GameObject ParentOfItems;
	public GameObject ChipObj;
	public GameObject BulletObj;

	/// <summary>
	/// Frame countdown that drops repeated success events: a success sets it to MaxDelay, Update
	/// lowers it once per frame, and another success is ignored until it reaches 0, about 50 frames
	/// later.
	/// </summary>
	private int TimeDelayCounter = 0;
	/// <summary>
	/// Parallel lists filled by InItializeComponent: index i in each describes the same item and
	/// matches child i of ParentOfItems.
	/// </summary>
	private List<int> ItemIds = new List<int> ();
	private List<string> ItemNames = new List<string> ();
	private List<double> ItemAmounts = new List<double> ();
	private List<string> ItemKeys = new List<string> ();
	private List<int> ItemQuantities = new List<int> ();
	private List<string> ItemTypes = new List<string> ();
	private string url = SFS.databaseAddress+"/fenroro_admin/index.php/Web_service/item_buy";
	private int MaxDelay = 50;
	/// <summary>
	/// SKU of the purchase in progress, kept so a successful inventory query can retry it; a
	/// success event clears it.
	/// </summary>
	private string purchegedSku = string.Empty;

	void OnEnable ()
	{
		TimeDelayCounter = 0;
		instance = this;
		OpenIABEventManager.purchaseFailedEvent += OpenIABEventManager_purchaseFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent += OpenIABEventManager_purchaseSucceededEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OpenIABEventManager_queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent += OpenIABEventManager_queryInventoryFailedEvent;
	}

	void OnDisable ()
	{
		TimeDelayCounter = 0;
		OpenIABEventManager.purchaseFailedEvent -= OpenIABEventManager_purchaseFailedEvent;
		OpenIABEventManager.purchaseSucceededEvent -= OpenIABEventManager_purchaseSucceededEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= OpenIABEventManager_queryInventorySucceededEvent;
		OpenIABEventManager.queryInventoryFailedEvent -= OpenIABEventManager_queryInventoryFailedEvent;
	}

	public void InItializeComponent (SFSObject dataObject)
	{
		if (dataObject != null) {
			for (int i = (ParentOfItems.transform.childCount - 1); i > -1; i--) {
				GameObject child = ParentOfItems.transform.GetChild (i).gameObject;
				// Destroy takes effect at frame end, so detaching first keeps old children out of
				// childCount and GetChild(i) in the loop below.
				child.transform.parent = null;
				Destroy (child);
			}
			ItemIds.Clear ();
			ItemNames.Clear ();
			ItemAmounts.Clear ();
			ItemKeys.Clear ();
			ItemQuantities.Clear ();
			ItemTypes.Clear ();
			ItemIds.AddRange (dataObject.GetIntArray ("itemIds"));
			ItemNames.AddRange (dataObject.GetUtfStringArray ("names"));
			ItemAmounts.AddRange (dataObject.GetDoubleArray ("amounts"));
			ItemKeys.AddRange (dataObject.GetUtfStringArray ("itemKeys"));
			ItemQuantities.AddRange (dataObject.GetIntArray ("quantities"));
			ItemTypes.AddRange (dataObject.GetUtfStringArray ("itemTypes"));
			Options options = new Options ();
			options.checkInventory = false;
			for (int i = 0; i < ItemKeys.Count; i++) {
				GameObject Obj = null;
				if (ItemTypes [i] == "chips") {
					Obj = GameObject.Instantiate (ChipObj);
					Obj.transform.SetParent (ParentOfItems.transform, false);
				} else {
					Obj = GameObject.Instantiate (BulletObj);
					Obj.transform.SetParent (ParentOfItems.transform, false);
				}
				// GetChild(i) is the object just created, because old children were detached and
				// each new one is appended last.
				ParentOfItems.transform.GetChild (i).GetComponent<InAppItem> ().InItializeItem (ItemQuantities [i], ItemAmounts [i], ItemKeys [i]);
				OpenIAB.mapSku (ItemKeys [i], OpenIAB_Android.STORE_GOOGLE, ItemKeys [i]);
			}
			options.prefferedStoreNames = new [] { OpenIAB_Android.STORE_GOOGLE };
			options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
			options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
			options.storeKeys.Add (OpenIAB_Android.STORE_GOOGLE, "YOUR_GOOGLE_PLAY_PUBLIC_KEY");
			OpenIAB.init (options);
		} else {
			// Null data closes the screen, hides the scene's loader and tells the player the shop
			// is updating.
			OnClickCloseBtn ();
			if (Application.loadedLevelName == "Lobby") {
				Lobby.instance.LoaderHandler (false);
				MessageManager.instance.ShowToastMessage ("Shop is updating, please wait...");
			} else {
				GamePlay.instance.HandleLoder (false);
				GamePlay.instance.ShowMessagePopUp ("Shop is updating, please wait...", false, 0.0f);
			}
		}
	}

	void Update ()
	{
		if (TimeDelayCounter > 0) {
			TimeDelayCounter--;
		}
	}

	void OpenIABEventManager_purchaseFailedEvent (int arg1, string arg2)
	{
		// For failure code 7 no error is shown; the inventory is queried, and its success handler
		// consumes owned purchases and buys the pending SKU again.
		if (arg1 == 7) {
			OpenIAB.queryInventory ();
		} else {
			if (Application.loadedLevelName == "Lobby") {
				Lobby.instance.LoaderHandler (false);
				MessageManager.instance.ShowToastMessage ("There is problem ! try later...");
			} else {
				GamePlay.instance.HandleLoder (false);
				GamePlay.instance.ShowMessagePopUp ("There is problem ! try later...", false, 0.0f);
			}
		}
	}

	/// <summary>
	/// Builds HHmmss from the local clock, padding each part to two digits, so 9:05:03 gives
	/// "090503".
	/// </summary>
	string GetTime ()
	{
		string hours = System.DateTime.Now.Hour.ToString ();
		if (hours.Length < 2) {
			StringBuilder s = new StringBuilder ();
			s.Append (0);
			s.Append(hours);
			hours = s.ToString();
		}
		string minutes = System.DateTime.Now.Minute.ToString ();
		if (minutes.Length < 2) {
			StringBuilder s = new StringBuilder ();
			s.Append (0);
			s.Append(minutes);
			minutes = s.ToString();
		}
		string seconds = System.DateTime.Now.Second.ToString ();

		if (seconds.Length < 2) {
			StringBuilder s = new StringBuilder ();
			s.Append (0);
			s.Append(seconds);
			seconds = s.ToString();
		}
		string currTime = hours + minutes + seconds;
		return currTime;
	}

	/// <summary>
	/// Builds yyMMdd: the year's last two digits, then month and day padded to two, so month 3 and
	/// day 5 give "03" and "05".
	/// </summary>
	string GetDate ()
	{
		string year = System.DateTime.Now.Year.ToString ();
		year = year.Substring (year.Length-2);
		string month = System.DateTime.Now.Month.ToString ();
		if (month.Length < 2) {
			StringBuilder s = new StringBuilder ();
			s.Append (0);
			s.Append(month);
			month = s.ToString();
		}
		string day = System.DateTime.Now.Day.ToString ();
		if (day.Length < 2) {
			StringBuilder s = new StringBuilder ();
			s.Append (0);
			s.Append(day);
			day = s.ToString();
		}
		string currDate = year + month + day;
		return currDate;
	}

	IEnumerator CheckPurchase (Purchase obj)
	{
		int i = 0;
		for (; i < ItemKeys.Count; i++) {
			if (obj.Sku == ItemKeys[i]) {
				break;
			}
		}

		WWWForm form = new WWWForm ();
		form.AddField ("item_key",obj.Sku);
		form.AddField ("item_id",ItemIds[i]);
		form.AddField ("user_id", MyInfo.My_UserID);
		form.AddField ("purchase_token",obj.Token);
		// With no OrderId the server gets a random TestPurchase id, while UpdatePurchasedItem
		// below still receives obj.OrderId.
		if (string.IsNullOrEmpty (obj.OrderId)) {
			string orderId = "TestPurchase"+UnityEngine.Random.Range (1, 10000000);
			form.AddField ("order_id",orderId);
		} else {
			form.AddField ("order_id",obj.OrderId);
		}
		form.AddField ("trans_date",obj.PurchaseTime.ToString ());
		WWW checkRequest = new WWW (url,form);
		yield return checkRequest;
		if (string.IsNullOrEmpty (checkRequest.error)) {
			JSONNode response = JSON.Parse (checkRequest.text);
			// Only status 1 counts as success; another status or a request error ends in
			// _FailedPurchase and the purchase is not consumed here.
			if (response ["status"].AsInt == 1) {
				if (Application.loadedLevelName == "Lobby") {
					Lobby.instance.LoaderHandler (false);
					// The reference joins time, item id and date, so item 12 at 09:30:15 gives
					// "09301512" followed by the yyMMdd digits.
					LobbyServer.instance.UpdatePurchasedItem (GetTime () + ItemIds [i] + GetDate (), obj.OrderId);
					MessageManager.instance.ShowToastMessage ("Successfully purchase" + FormattedString.FromInt (ItemQuantities [i], false, false) + " " + ItemTypes [i]);
				} else {
					GamePlay.instance.HandleLoder (false);
					Teen_Patti.teen_patti.UpdatePurchasedItem (GetTime () + ItemIds [i] + GetDate (), obj.OrderId);
					GamePlay.instance.ShowMessagePopUp ("Successfully purchase" + FormattedString.FromInt (ItemQuantities [i], false, false) + " " + ItemTypes [i], false, 0.0f);
				}
				// Consuming only after the server accepts lets the same SKU be bought again.
				OpenIAB.consumeProduct (obj);
			} else {
				_FailedPurchase ();
			}
		} else {
			_FailedPurchase ();
		}
	}

	void _FailedPurchase ()
	{
		if (Application.loadedLevelName == "Lobby") {
			Lobby.instance.LoaderHandler (false);
		} else {
			GamePlay.instance.HandleLoder (false);
		}
		MessageManager.instance.ShowToastMessage ("Purchase Failed");
	}

	void OpenIABEventManager_purchaseSucceededEvent (Purchase obj)
	{
		// Clearing the pending SKU stops a later inventory query from buying it again.
		purchegedSku = string.Empty;
		if (TimeDelayCounter < 1) {
			TimeDelayCounter = MaxDelay;
			StartCoroutine (CheckPurchase (obj));
		}
	}

	void OpenIABEventManager_queryInventorySucceededEvent (Inventory obj)
	{
		foreach (Purchase purchase in obj.GetAllPurchases()) {
			OpenIAB.consumeProduct (purchase);
		}
		if (!string.IsNullOrEmpty (purchegedSku)) {
			OnClickItemToPurchase (purchegedSku);
		}
	}

	void OpenIABEventManager_queryInventoryFailedEvent (string obj)
	{
	}

	public void OnClickItemToPurchase (string key)
	{
		purchegedSku = key;
		if (Application.loadedLevelName == "Lobby") {
			Lobby.instance.LoaderHandler (true, "Purchasing item");
		} else {
			GamePlay.instance.HandleLoder (true, "Purchasing item");
		}
		OpenIAB.purchaseProduct (key, string.Empty);
	}

	public void OnClickCloseBtn ()
	{
		gameObject.SetActive (false);
	}
}
