/*
 * Wraps the native billing plugin: Start requests the product list configured in settings, and the
 * response is cached when it carries no error. Purchases go through BuyItem, whose outcome comes
 * back through the purchase event and is passed on as OnDidCompleteTransaction. Restoring maps
 * each returned product id back to a character unlock or ad removal, shows a count, and raises
 * OnDidCompleteRestorePurchases. Plugin events are hooked only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using VoxelBusters.NativePlugins;

public class StoreController : MonoBehaviour
{
	private readonly string NoAdsID = "com.example.duelito.noads";
	/// <summary>
	/// Character product ids are this prefix plus a three-digit index, as GetProductBuddy builds
	/// them.
	/// </summary>
	private readonly string BuddyID = "com.example.duelito.buddy";

	public static StoreController Controller;

	private BillingProduct[] billingProducts;

	public UnityAction<bool> OnDidCompleteTransaction;
	public UnityAction OnDidCompleteRestorePurchases;

	private void Awake()
	{
		if (Controller == null) {
			Controller = this;
		}
	}

	// Use this for initialization
	void Start ()
	{
		RequestBillingProducts ();
	}

	#region Native Plugins

	public void RequestBillingProducts() {
		NPBinding.Billing.RequestForBillingProducts(NPSettings.Billing.Products);
	}

	#endregion

	#region Events

	void OnEnable() {
		Billing.DidFinishRequestForBillingProductsEvent += OnDidFinishProductsRequest;
		Billing.DidFinishProductPurchaseEvent += OnDidFinishTransaction;
		Billing.DidFinishRestoringPurchasesEvent += OnDidFinishRestoringPurchases;
	}

	void OnDisable()
	{
		Billing.DidFinishRequestForBillingProductsEvent -= OnDidFinishProductsRequest;
		Billing.DidFinishProductPurchaseEvent -= OnDidFinishTransaction;
		Billing.DidFinishRestoringPurchasesEvent -= OnDidFinishRestoringPurchases;
	}

	#endregion

	#region Transactions

	public void RestorePurchases() {
		NPBinding.Billing.RestorePurchases ();	
	}

	void OnDidFinishRestoringPurchases (BillingTransaction[] _transactions, string _error)
	{
		Debug.Log(string.Format("Received restore purchases response. Error = {0}.", _error));
		if (_transactions != null)
		{
			Debug.Log(string.Format("Count of transaction information received = {0}.", _transactions.Length));
			foreach (var _iter in _transactions)
			{
				// The text after the prefix is parsed as the index, e.g. a suffix "007" unlocks
				// character 7; a missing or non-numeric suffix makes int.Parse throw.
				if (_iter.ProductIdentifier.Contains (BuddyID)) {
					string indexString = _iter.ProductIdentifier.Substring (BuddyID.Length);
					ManageRestoreBuddy (int.Parse (_iter.ProductIdentifier.Substring (BuddyID.Length)));
				} else if (_iter.ProductIdentifier.Contains (NoAdsID)) {
					ManageRestoreNoAds ();
				}
			}
		}
		// Counts every returned transaction, including those matching neither id.
		ShowRestorePurchasesAlert(_transactions == null ? 0 : _transactions.Length);
		if (OnDidCompleteRestorePurchases != null) OnDidCompleteRestorePurchases ();
	}

	void ManageRestoreBuddy (int index) {
		PlayerInfoController.Controller.UnlockCharacter (index);
	}

	void ManageRestoreNoAds() {
		PlayerInfoController.Controller.UserRemoveAds ();
	}

	void OnDidFinishProductsRequest (BillingProduct[] _regProductsList, string _error)
	{
		// On error the cached list is kept as it was, so HasProducts stays false until a request
		// succeeds.
		if (_error != null) {
			ShowErrorAlert ();
		} else {
			billingProducts = _regProductsList;
		}
	}

	void OnDidFinishTransaction (BillingTransaction _transaction)
	{
		// Only a verified and purchased transaction counts as success; a null one or any other
		// state shows the error alert and reports false.
		if (_transaction != null && _transaction.VerificationState == eBillingTransactionVerificationState.SUCCESS && _transaction.TransactionState == eBillingTransactionState.PURCHASED) {
			if (OnDidCompleteTransaction != null) {
				OnDidCompleteTransaction (true);
			}
		} else {
			ShowErrorAlert ();
			if (OnDidCompleteTransaction != null) {
				OnDidCompleteTransaction (false);
			}
		}
	}

	#endregion

	#region APIs

	public bool HasProducts() {
		return billingProducts != null;
	}

	public BillingProduct GetProduct(string productId) {
		// Returns null when no id matches; with no cached list the loop throws
		// NullReferenceException, which BuyNoAds avoids by checking HasProducts.
		foreach (BillingProduct product in billingProducts) {
			if (productId == product.ProductIdentifier) {
				return product;
			}
		}
		return null;
	}

	public BillingProduct GetProductBuddy(int index) {
		// The "000" format pads to three digits, e.g. 3 gives "003" and 42 gives "042".
		string buddyID = BuddyID + index.ToString("000");
		foreach (BillingProduct product in billingProducts) {
			if (buddyID == product.ProductIdentifier) {
				return product;
			}
		}
		return null;
	}

	public void BuyNoAds() {
		// Without a product list the purchase goes on with no product, and fails like an unknown id.
		BillingProduct product = HasProducts () ? GetProduct (NoAdsID) : null;
		BuyItem (product);
	}

	public void BuyItemID(string itemID) {
		BillingProduct product = GetProduct (itemID);
		BuyItem (product);
	}

	public void BuyItem(BillingProduct _product) {
		// An owned product is reported as success at once after the alert; otherwise the result
		// arrives later through OnDidFinishTransaction.
		if (NPBinding.Billing.IsProductPurchased (_product)) {
			ShowAlreadyPurchasedAlert ();
			if (OnDidCompleteTransaction != null) OnDidCompleteTransaction (true);
		} else {
			NPBinding.Billing.BuyProduct(_product);
		}
	}

	#endregion

	void ShowErrorAlert() {
		NPBinding.UI.ShowAlertDialogWithSingleButton ("Error", "Something happen, please try again", "Ok", null);
	}

	void ShowAlreadyPurchasedAlert() {
		NPBinding.UI.ShowAlertDialogWithSingleButton ("Already Bought", "You have already purchased this product, please, restore your purchases in the Settings Menu", "Ok", null);
	}

	void ShowRestorePurchasesAlert(int numRestored) {
		// Zero or fewer restored items gets its own message instead of a count.
		if (numRestored <= 0) {
			NPBinding.UI.ShowAlertDialogWithSingleButton ("No Products", "No product was found to restore", "Ok", null);
		} else {
			NPBinding.UI.ShowAlertDialogWithSingleButton ("Finish Restore", numRestored.ToString() + " purchased products were restored", "Ok", null);
		}
	}
}
