/*
 * Wraps Unity IAP for consumable purchases as a persistent singleton built from a Resources
 * prefab. Initialize registers each entry of m_consumables by its userFriendlyId and starts store
 * initialization. Once the store calls OnInitialized, BuyConsumable can start one purchase at a
 * time. The store answers through ProcessPurchase or OnPurchaseFailed, and the single stored
 * listener receives a success or failure report and is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
	public interface Listner
	{
		void OnPurcheaseSuccess(string userFriendlyId);

		void OnPurcheaseFailed(string localizedReason);
	}

	[Serializable]
	public class ConsumableDesc
	{
		public string userFriendlyId = string.Empty;

		public string googleId = string.Empty;

		public string appstoreId = string.Empty;

		public string windowsPhoneId = string.Empty;

		public ConsumableDesc()
		{
		}
	}

	/// <summary>
	/// NotInitialized until OnInitialized runs; Idle while no purchase is running; Purcheasing from
	/// InitiatePurchase until the store reports back.
	/// </summary>
	private enum EState
	{
		NotInitialized,
		Idle,
		Purcheasing
	}

	private static IAPManager m_RealSingleton = null;

	private IAPManager.EState m_state;

	private IAPManager.Listner m_listner;

	public IAPManager.ConsumableDesc[] m_consumables;

	private IStoreController m_storeController;

	private IExtensionProvider m_storeExtensionProvider;

	public string m_tizenGroupId = "YOUR_TIZEN_GROUP_ID";

	public static IAPManager Singleton
	{
		get
		{
			if (IAPManager.m_RealSingleton == null)
			{
				GameObject original = (GameObject)Resources.Load("IAPManager");
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(original);
				IAPManager.m_RealSingleton = (IAPManager)gameObject.GetComponent(typeof(IAPManager));
				IAPManager.m_RealSingleton.Initialize();
			}
			return IAPManager.m_RealSingleton;
		}
	}

	private void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		this.InitializePurcheasing();
	}

	private void InitializePurcheasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < this.m_consumables.Length; i++)
		{
			builder.AddProduct(this.m_consumables[i].userFriendlyId, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public bool IsInitialized()
	{
		// True after OnInitialized; a failed initialization leaves the state NotInitialized.
		return this.m_state != IAPManager.EState.NotInitialized;
	}

	public Product GetProductDescription(string userFriendlyId)
	{
		if (!this.IsInitialized())
		{
			return null;
		}
		return this.m_storeController.products.WithID(userFriendlyId);
	}

	public void BuyConsumable(string userFriendlyId, IAPManager.Listner listner)
	{
		// Stored before the state check, so the early failure reports below reach this caller.
		this.m_listner = listner;
		if (this.m_state != IAPManager.EState.Idle)
		{
			this.ReportPurcheaseFaildAndZeroListner("iap_operation_in_progress");
			return;
		}
		try
		{
			Product product = this.m_storeController.products.WithID(userFriendlyId);
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				// Set before InitiatePurchase, so a second call made while the store works is
				// refused with "iap_operation_in_progress".
				this.m_state = IAPManager.EState.Purcheasing;
				this.m_storeController.InitiatePurchase(product);
			}
			else
			{
				this.ReportPurcheaseFaildAndZeroListner("iap_product_not_available");
			}
		}
		catch (Exception)
		{
			// Any exception from the product lookup or from InitiatePurchase is reported as
			// "iap_internal_error".
			this.ReportPurcheaseFaildAndZeroListner("iap_internal_error");
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.m_state = IAPManager.EState.Idle;
		Debug.Log("IAP Manager - store initialized");
		this.m_storeController = controller;
		this.m_storeExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("IAP Manager - InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		this.m_state = IAPManager.EState.Idle;
		IAPManager.Listner listner = this.m_listner;
		this.m_listner = null;
		listner.OnPurcheaseSuccess(args.purchasedProduct.definition.id);
		Debug.Log("IAP Manager - OnPurchaseSuccess: Product: " + args.purchasedProduct.definition.id);
		// Complete tells Unity IAP that the consumable is delivered, so the store does not resend
		// this purchase.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		this.m_state = IAPManager.EState.Idle;
		// The enum name of the store's reason is passed on as the reason text.
		this.ReportPurcheaseFaildAndZeroListner(failureReason.ToString());
		Debug.Log(string.Format("IAP Manager - OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}

	private void ReportPurcheaseFaildAndZeroListner(string reason)
	{
		IAPManager.Listner listner = this.m_listner;
		// Cleared before the call, so a new BuyConsumable started from inside the callback keeps
		// its own listener.
		this.m_listner = null;
		listner.OnPurcheaseFailed(reason);
	}
}
