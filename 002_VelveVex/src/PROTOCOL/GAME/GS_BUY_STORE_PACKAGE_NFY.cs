/*
 * Holds one purchase notice as plain public fields with no logic; only the two arrays are set up
 * when an instance is made, each at a fixed size.
 */
namespace PROTOCOL.GAME
{
	/// <summary>
	/// The game server sends it; NrReceiveGame.GS_BUY_STORE_PACKAGE_NFY reads it.
	/// </summary>
	public class GS_BUY_STORE_PACKAGE_NFY
	{
		public int i32Result;
		public int i32PackageKind;
		public int i32BuyCount;
		public byte byIsUnique;
		public int i32Cash_Cur;
		public int i32Exploit_Cur;
		public int i32ItemKind;
		public int i32ItemLevel;
		public int i32ItemNum;
		public long i64WokerExpiryDate;
		public byte byAddWorker_Cur;
		public int i32BoostKind;
		public sbyte i8BoostType;
		public int i32LimitWinCnt;
		public long i64LimitTime;
		public int i32DailyCashKind;
		public long i64GoodsExpireDate;
		public int i32VipExp_Cur;
		/// <summary>
		/// Starts as six zeroed entries; since the field is public, it can be replaced with an
		/// array of another length.
		/// </summary>
		public int[] i32GeneralKind = new int[6];
		/// <summary>
		/// Starts as 100 zero chars.
		/// </summary>
		public char[] szTitle = new char[100];
	}
}
