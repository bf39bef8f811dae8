/*
 * Declares ad positions, gender, in-app purchase contracts and native ad types for the public API,
 * and internal client interfaces for ad loaders, banners and custom native templates. Purchases
 * take one of two routes: a custom processor receives each purchase and records a
 * PurchaseResolutionType on it, while a default processor checks SKUs and handles completed
 * results that can be finished.
 */
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public enum AdPosition
	{
		Top = 0,
		Bottom = 1,
		TopLeft = 2,
		TopRight = 3,
		BottomLeft = 4,
		BottomRight = 5
	}

	public enum Gender
	{
		Unknown = 0,
		Male = 1,
		Female = 2
	}

	public interface ICustomInAppPurchase
	{
		string ProductId { get; }
		void RecordResolution(PurchaseResolutionType resolution);
	}

	public interface ICustomInAppPurchaseProcessor
	{
		void ProcessInAppPurchase(ICustomInAppPurchase purchase);
	}

	public interface IDefaultInAppPurchaseProcessor
	{
		void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);
		bool IsValidPurchase(string sku);
		string AndroidPublicKey { get; }
	}

	public interface IInAppPurchaseResult
	{
		string ProductId { get; }
		void FinishPurchase();
	}

	public enum NativeAdType
	{
		CustomTemplate = 0
	}

	public enum PurchaseResolutionType
	{
		Failure = 0,
		Success = 1,
		Cancelled = 2,
		InvalidProduct = 3
	}
}

namespace GoogleMobileAds.Common
{
	internal interface IAdLoaderClient
	{
		event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<GoogleMobileAds.Api.CustomNativeEventArgs> onCustomNativeTemplateAdLoaded;
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
	}

	/// <summary>
	/// Only CreateBannerView takes an ad unit id, size and position; the load, show, hide and
	/// destroy methods take no view argument.
	/// </summary>
	internal interface IBannerClient
	{
		event EventHandler<EventArgs> OnAdLoaded;
		event EventHandler<GoogleMobileAds.Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
		event EventHandler<EventArgs> OnAdOpening;
		event EventHandler<EventArgs> OnAdClosed;
		event EventHandler<EventArgs> OnAdLeavingApplication;
		void CreateBannerView(string adUnitId, GoogleMobileAds.Api.AdSize adSize, GoogleMobileAds.Api.AdPosition position);
		void LoadAd(GoogleMobileAds.Api.AdRequest request);
		void ShowBannerView();
		void HideBannerView();
		void DestroyBannerView();
	}

	/// <summary>
	/// GetText and GetImageByteArray look up by a string key, and PerformClick by an asset name.
	/// </summary>
	internal interface ICustomNativeTemplateClient
	{
		string GetTemplateId();
		byte[] GetImageByteArray(string key);
		List<string> GetAvailableAssetNames();
		string GetText(string key);
		void PerformClick(string assetName);
		void RecordImpression();
	}
}

namespace GoogleMobileAds.iOS
{
	/// <summary>
	/// All three flags are false in a default struct.
	/// </summary>
	public struct NativeAdTypes
	{
		public bool customTemplateAd;
		public bool appInstallAd;
		public bool contentAd;
	}
}
