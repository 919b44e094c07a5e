using UnityEngine;
using System.Runtime.InteropServices;

public class InAppPurchase : MonoBehaviour
{
#if UNITY_IPHONE
	[DllImport ("__Internal")]
	private static extern bool iapIsAvailable();

	[DllImport ("__Internal")]
	private static extern void iapInit();

	[DllImport ("__Internal")]
	private static extern void iapSetGameObjectName(string name);

	[DllImport ("__Internal")]
	private static extern void iapDestroy();

	[DllImport ("__Internal")]
	private static extern void iapRequestProductInformation (string productIdentifier);

	[DllImport ("__Internal")]
	private static extern int iapGetProductTitle ();

	[DllImport ("__Internal")]
	private static extern int iapGetProductDescription ();

	[DllImport ("__Internal")]
	private static extern float iapGetProductPrice ();

	[DllImport ("__Internal")]
	private static extern int iapGetProductPriceFormated ();

	[DllImport ("__Internal")]
	private static extern void iapBuy (string productIdentifier);

	[DllImport ("__Internal")]
	private static extern int iapGetTransactionResult ();

    [DllImport("__Internal")]
    private static extern void iapRestoreCompletedTransactions();
#endif
    public static bool IsAvailable ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return iapIsAvailable();
#endif
        return false;
    }
    public static void Init ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            iapInit();
#endif
    }

	public static void SetGameObjectName (string name)
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            iapSetGameObjectName(name);
#endif
    }

	public static void Destroy ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            iapDestroy();
#endif
    }

	public static void RequestProductInformation (string productIdentifier)
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            iapRequestProductInformation(productIdentifier);
#endif
    }

	public static string GetProductTitle ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return Marshal.PtrToStringAnsi((System.IntPtr)iapGetProductTitle());
#endif
        return string.Empty;
    }

	public static string GetProductDescription ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return Marshal.PtrToStringAnsi((System.IntPtr)iapGetProductDescription());
#endif
        return string.Empty;
    }

	public static float GetProductPrice ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return iapGetProductPrice();
#endif
        return -1.0f;
    }

	public static string GetProductPriceFormated ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return Marshal.PtrToStringAnsi((System.IntPtr)iapGetProductPriceFormated());
#endif
        return string.Empty;
    }

	public static void Buy (string productIdentifier)
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            iapBuy(productIdentifier);
#endif
    }

	public static int GetTransactionResult ()
	{
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return iapGetTransactionResult();
#endif
        return -1;
    }

    public static void RestoreCompletedTransactions()
    {
#if UNITY_IPHONE
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            iapRestoreCompletedTransactions();
#endif
    }
}
