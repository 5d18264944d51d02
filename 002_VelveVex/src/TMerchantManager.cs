using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

/// <summary>
/// The wandering merchants. The server tells which territories (by user UID) a merchant is in and
/// until when (i64Elimination, server time); the manager shows the merchant of the territory on
/// screen and takes it away when it leaves.
/// </summary>
public class TMerchantManager : MonoBehaviourSingleTon<TMerchantManager>
{
	// Merchants by the UID of the territory they are in.
	private Dictionary<long, CMerchant.tMerchantInfo> m_kReserve = new Dictionary<long, CMerchant.tMerchantInfo>();
	// UID of the territory on screen; 0 when none is.
	private long m_i64CurrentUID = 0;
	private CMerchant m_kCurrent = null;

	public void AddMerchantReserve(CMerchant.tMerchantInfo info)
	{
		m_kReserve[info.i64UID] = info;

		// A merchant arriving in the territory on screen shows at once.
		if (m_i64CurrentUID != 0 && m_i64CurrentUID == info.i64UID && m_kCurrent == null)
			CheckMerChant(m_i64CurrentUID);
	}

	public void DeleteMerchantList(long uid)
	{
		m_kReserve.Remove(uid);

		if (m_i64CurrentUID == uid)
			RemoveCurrent();
	}

	/// <summary>
	/// A territory comes on screen: its merchant shows if one is there and has not left yet.
	/// </summary>
	public void CheckMerChant(long uid)
	{
		RemoveCurrent();
		m_i64CurrentUID = uid;

		CMerchant.tMerchantInfo info;
		if (!m_kReserve.TryGetValue(uid, out info))
			return;

		if (info.i64Elimination <= PublicMethod.GetServerCurTime())
		{
			m_kReserve.Remove(uid);
			return;
		}

		m_kCurrent = new CMerchant(info);
		m_kCurrent.CraeteObject();
		if (m_kCurrent.GetUnitObj() == null)
			m_kCurrent = null;
	}

	/// <summary>
	/// The territory leaves the screen: its merchant goes with it.
	/// </summary>
	public void DelCurrentUID()
	{
		RemoveCurrent();
		m_i64CurrentUID = 0;
	}

	public void Send_GS_MERCHANT_CHECKVISIT_REQ(long userID)
	{
		GS_MERCHANT_CHECKVISIT_REQ req = new GS_MERCHANT_CHECKVISIT_REQ();
		req.i64MerchantUID = userID;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MERCHANT_CHECKVISIT_REQ, req);
	}

	void Update()
	{
		if (m_kCurrent == null)
			return;

		if (m_kCurrent.GetMerchantInfo().i64Elimination <= PublicMethod.GetServerCurTime())
		{
			DeleteMerchantList(m_kCurrent.GetMerchantInfo().i64UID);
			return;
		}

		m_kCurrent.Update();
	}

	private void RemoveCurrent()
	{
		if (m_kCurrent == null)
			return;

		TUnitObj obj = m_kCurrent.GetUnitObj();
		if (obj != null)
			obj.Remove();
		m_kCurrent = null;
	}
}
