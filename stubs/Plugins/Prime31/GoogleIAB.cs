// Stand-in for Prime31's Google In-App Billing plugin (GoogleIAB). A device without the store
// owns nothing: an inventory query finds no purchases and reports nothing, and a purchase is
// never paid.
public static class GoogleIAB
{
	public static void init(string publicKey)
	{
	}

	public static void queryInventory(string[] skus)
	{
	}

	/// <summary>
	/// Whether the store took payment for the product: never, on this device.
	/// </summary>
	public static bool purchaseProduct(string sku, string developerPayload)
	{
		return false;
	}
}
