// Stand-in for Prime31's Google In-App Billing plugin (GoogleIAB). A device without the store
// owns nothing: an inventory query finds no purchases and reports nothing.
public static class GoogleIAB
{
	public static void queryInventory(string[] skus)
	{
	}
}
