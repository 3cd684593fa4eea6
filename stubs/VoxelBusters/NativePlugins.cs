// Stand-in for the native plug-in (game services, native UI, sharing, billing, cloud key-value store).
// Plain stand-ins that keep state and call back at once. Billing answers unpaid, always: only a test's
// own Billing.MarkPurchased call makes a product count as bought. Settings come from the game's
// Resources/NPSettings.json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class NPBinding
{
	public static GameServices GameServices { get; private set; } = new GameServices();
	public static VoxelBusters.NativePlugins.UI UI { get; private set; } = new VoxelBusters.NativePlugins.UI();
	public static Sharing Sharing { get; private set; } = new Sharing();
	public static Billing Billing { get; private set; } = new Billing();
	public static CloudServices CloudServices { get; private set; } = new CloudServices();

	internal static void ResetState()
	{
		GameServices = new GameServices();
		UI = new VoxelBusters.NativePlugins.UI();
		Sharing = new Sharing();
		Billing = new Billing();
		CloudServices = new CloudServices();
		Billing.ResetEvents();
		CloudServices.ResetEvents();
	}
}

namespace VoxelBusters
{
	internal static class NamespaceMarker { }
}

namespace VoxelBusters.Utility
{
	internal static class NamespaceMarker { }
}

namespace VoxelBusters.NativePlugins
{
	#region Settings
	public class LeaderboardMetadata
	{
		public string id;
		public string GetCurrentPlatformID() => id;
	}

	public class BillingProduct
	{
		public string ProductIdentifier { get; set; }
		public string LocalizedPrice { get; set; }
	}

	public class GameServicesSettings { public LeaderboardMetadata[] LeaderboardMetadataCollection; }
	public class BillingSettings { public BillingProduct[] Products; }

	/// <summary>Reads Resources/NPSettings.json: {"leaderboards":[ids], "products":[{"id","price"}]}.</summary>
	public static class NPSettings
	{
		static GameServicesSettings gameServices;
		static BillingSettings billing;

		public static GameServicesSettings GameServicesSettings { get { Load(); return gameServices; } }
		public static BillingSettings Billing { get { Load(); return billing; } }

		sealed class File
		{
			public string[] leaderboards { get; set; }
			public ProductEntry[] products { get; set; }
		}
		sealed class ProductEntry { public string id { get; set; } public string price { get; set; } }

		static void Load()
		{
			if (gameServices != null) return;
			var asset = (TextAsset)Resources.Load("NPSettings");
			var file = JsonSerializer.Deserialize<File>(asset.text);
			gameServices = new GameServicesSettings { LeaderboardMetadataCollection = Array.ConvertAll(file.leaderboards, id => new LeaderboardMetadata { id = id }) };
			billing = new BillingSettings { Products = Array.ConvertAll(file.products, p => new BillingProduct { ProductIdentifier = p.id, LocalizedPrice = p.price }) };
		}
	}
	#endregion

	#region Game services
	public enum eLeaderboardTimeScope { TODAY = 0, WEEK = 1, ALL_TIME = 2 }

	public delegate void AuthenticationCompletion(bool _success, string _error);
	public delegate void ReportScoreCompletion(bool _success, string _error);
	public delegate void GameServiceViewClosed(string _error);

	/// <summary>The device's signed-in player: sign-in succeeds and keeps the user.</summary>
	public class LocalUser
	{
		public bool IsAuthenticated { get; private set; }
		public string Alias { get; private set; }
		public string Identifier { get; private set; }

		public void Authenticate(AuthenticationCompletion _onCompletion)
		{
			IsAuthenticated = true;
			// The alias and identifier come from the operating system's user name, not from a
			// game-service account as in the plug-in.
			Alias = Environment.UserName;
			Identifier = "local-" + Environment.UserName;
			_onCompletion?.Invoke(true, null);
		}

		public override string ToString() => Alias;
	}

	public class GameServices
	{
		public LocalUser LocalUser { get; } = new LocalUser();
		/// <summary>Best score reported per leaderboard id.</summary>
		public readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		public readonly List<string> leaderboardsShown = new List<string>();

		/// <summary>
		/// Always true in this stub, whereas the plug-in reports whether the platform's game
		/// service can be used on the device.
		/// </summary>
		public bool IsAvailable() => true;

		public void ReportScoreWithID(string _leaderboardID, long _score, ReportScoreCompletion _onCompletion)
		{
			if (!LocalUser.IsAuthenticated) { _onCompletion?.Invoke(false, "The user is not authenticated."); return; }
			if (!bestScores.TryGetValue(_leaderboardID, out var best) || _score > best) bestScores[_leaderboardID] = _score;
			_onCompletion?.Invoke(true, null);
		}

		public void ShowLeaderboardUIWithID(string _leaderboardID, eLeaderboardTimeScope _timeScope, GameServiceViewClosed _onCompletion)
		{
			if (!LocalUser.IsAuthenticated) { _onCompletion?.Invoke("The user is not authenticated."); return; }
			leaderboardsShown.Add(_leaderboardID);
			_onCompletion?.Invoke(null);
		}
	}
	#endregion

	#region UI and sharing
	public delegate void AlertDialogCompletion(string _buttonPressed);

	public class UI
	{
		/// <summary>Alerts shown, as (title, message, button).</summary>
		public readonly List<(string title, string message, string button)> alerts = new List<(string, string, string)>();

		public void ShowAlertDialogWithSingleButton(string _title, string _message, string _button, AlertDialogCompletion _onCompletion)
		{
			alerts.Add((_title, _message, _button));
			_onCompletion?.Invoke(_button);
		}

		/// <summary>
		/// Empty in this stub, so nothing is positioned; in the plug-in it sets where the next
		/// native popover points.
		/// </summary>
		public void SetPopoverPointAtLastTouchPosition() { }
	}

	public interface IShareView { }

	public class ShareSheet : IShareView
	{
		public string Text { get; set; }
		public string URL { get; set; }
	}

	public enum eShareResult { CLOSED = 0 }
	public delegate void SharingCompletion(eShareResult _result);

	public class Sharing
	{
		public IShareView lastShown;
		public void ShowView(IShareView _shareView, SharingCompletion _onCompletion)
		{
			lastShown = _shareView;
			_onCompletion?.Invoke(eShareResult.CLOSED);
		}
	}
	#endregion

	#region Billing
	public enum eBillingTransactionState { PURCHASED = 0, FAILED = 1, RESTORED = 2 }
	public enum eBillingTransactionVerificationState { NOT_CHECKED = 0, SUCCESS = 1, FAILED = 2 }

	public class BillingTransaction
	{
		public string ProductIdentifier { get; set; }
		public eBillingTransactionState TransactionState { get; set; }
		public eBillingTransactionVerificationState VerificationState { get; set; }
	}

	public delegate void RequestForBillingProductsCompletion(BillingProduct[] _regProductsList, string _error);
	public delegate void BuyProductCompletion(BillingTransaction _transaction);
	public delegate void RestorePurchasesCompletion(BillingTransaction[] _transactions, string _error);

	/// <summary>Answers unpaid: a purchase always fails; a request for no products fails. Products a test marked count as owned and restore.</summary>
	public class Billing
	{
		public static event RequestForBillingProductsCompletion DidFinishRequestForBillingProductsEvent;
		public static event BuyProductCompletion DidFinishProductPurchaseEvent;
		public static event RestorePurchasesCompletion DidFinishRestoringPurchasesEvent;

		readonly List<string> owned = new List<string>();

		/// <summary>Tests only: marks a product as bought on the store account.</summary>
		public void MarkPurchased(string productIdentifier) => owned.Add(productIdentifier);

		public void RequestForBillingProducts(BillingProduct[] _billingProducts)
		{
			if (_billingProducts == null || _billingProducts.Length == 0)
				DidFinishRequestForBillingProductsEvent?.Invoke(null, "The product list is empty.");
			else
				DidFinishRequestForBillingProductsEvent?.Invoke(_billingProducts, null);
		}

		public bool IsProductPurchased(BillingProduct _product) => _product != null && owned.Contains(_product.ProductIdentifier);

		public void BuyProduct(BillingProduct _product) =>
			DidFinishProductPurchaseEvent?.Invoke(new BillingTransaction
			{
				ProductIdentifier = _product?.ProductIdentifier,
				TransactionState = eBillingTransactionState.FAILED,
				VerificationState = eBillingTransactionVerificationState.NOT_CHECKED
			});

		public void RestorePurchases() =>
			DidFinishRestoringPurchasesEvent?.Invoke(owned.ConvertAll(id => new BillingTransaction
			{
				ProductIdentifier = id,
				TransactionState = eBillingTransactionState.RESTORED,
				VerificationState = eBillingTransactionVerificationState.SUCCESS
			}).ToArray(), null);

		internal static void ResetEvents()
		{
			DidFinishRequestForBillingProductsEvent = null;
			DidFinishProductPurchaseEvent = null;
			DidFinishRestoringPurchasesEvent = null;
		}
	}
	#endregion

	#region Cloud
	public enum eCloudDataStoreValueChangeReason { SERVER = 0, INITIAL_SYNC = 1, QUOTA_VIOLATION = 2, STORE_ACCOUNT = 3 }

	public delegate void KeyValueStoreInitialised(bool _success);
	public delegate void KeyValueStoreChanged(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys);

	/// <summary>The cloud key-value store: values kept in memory; another device's change can be raised.</summary>
	public class CloudServices
	{
		public static event KeyValueStoreInitialised KeyValueStoreDidInitialiseEvent;
		public static event KeyValueStoreChanged KeyValueStoreDidChangeExternallyEvent;

		public readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public void Initialise() => KeyValueStoreDidInitialiseEvent?.Invoke(true);

		public bool GetBool(string _key) => values.TryGetValue(_key, out var v) && (bool)v;
		public void SetBool(string _key, bool _value) => values[_key] = _value;
		public long GetLong(string _key) => values.TryGetValue(_key, out var v) ? (long)v : 0L;
		public void SetLong(string _key, long _value) => values[_key] = _value;
		public double GetDouble(string _key) => values.TryGetValue(_key, out var v) ? (double)v : 0d;
		public void SetDouble(string _key, double _value) => values[_key] = _value;
		public IList GetList(string _key) => values.TryGetValue(_key, out var v) ? (IList)v : null;
		public void SetList(string _key, IList _value) => values[_key] = _value;

		/// <summary>Another device signed in to the same account wrote these values.</summary>
		public void ChangeFromAnotherDevice(IDictionary<string, object> changed)
		{
			foreach (var pair in changed) values[pair.Key] = pair.Value;
			KeyValueStoreDidChangeExternallyEvent?.Invoke(eCloudDataStoreValueChangeReason.SERVER, new List<string>(changed.Keys).ToArray());
		}

		internal static void ResetEvents()
		{
			KeyValueStoreDidInitialiseEvent = null;
			KeyValueStoreDidChangeExternallyEvent = null;
		}
	}
	#endregion
}
