/*
 * Runs a roulette dialog as a per-frame state machine over eRouletteState, with nested controller
 * classes that bind the top, top-right, center and bottom-left widgets. The player picks the
 * normal or special wheel tab and presses ready, which starts an oscillating power gauge. Start
 * then sends an action request and waits. PickRouletteItem later receives the reward, works out a
 * rotation distance that lands the wheel on that reward's slot, and spins it in Action; GetReward
 * then opens a result dialog whose close returns to Idle. Update drives every part each frame, and
 * data refreshes requested outside Idle are deferred through needInitRoulette.
 */
using ValtaNix;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class RouletteDlg : UIForm
{
	/// <summary>
	/// States of the spin flow. Idle must keep the value 0, because InitRouletteData compares
	/// rouletteState against the literal 0.
	/// </summary>
	public enum eRouletteState
	{
		Idle = 0,
		Reset = 1,
		Ready = 2,
		WaitAction = 3,
		Action = 4,
		GetReward = 5,
	}

	/// <summary>
	/// Binds the VIP, score, resource and cash widgets of the top bar. Update_UserPoint rewrites
	/// their labels and slider every frame.
	/// </summary>
	public class TopCtrl
	{
		public UIButton BtnHelpVip;

		public UILabel LbLevelVip;

		public UISlider SldXpVip;

		public UILabel LbVipExp;

		public UILabel LbVipExpMax;

		public UIButton BtnBuyScore;

		public UILabel LbScore;

		public UILabel LbResource;

		public UIButton BtnBuyCash;

		public UILabel LbCash;

		public TopCtrl(GameObject uiObject)
		{
			// Each group is looked up as a direct child of Top. Both Score and Cash contain a
			// child named "BuyButton", so each lookup must start from its own group transform to
			// get the right button.
			Transform transform = NkUtil.GetChildNoRecursive(uiObject.transform, "Top");
			Transform transform2 = NkUtil.GetChildNoRecursive(transform, "VIP");
			BindControl(transform2, ref BtnHelpVip, "HelpBtn");
			BindControl(transform2, ref LbLevelVip, "Label_VipLv");
			BindControl(transform2, ref SldXpVip, "XpBar");
			BindControl(transform2, ref LbVipExp, "Label_VipExp");
			BindControl(transform2, ref LbVipExpMax, "Label_VipExpMax");
			Transform transform3 = NkUtil.GetChildNoRecursive(transform, "Score");
			BindControl(transform3, ref BtnBuyScore, "BuyButton");
			BindControl(transform3, ref LbScore, "Label_ExploitScore");
			Transform transform4 = NkUtil.GetChildNoRecursive(transform, "Resource");
			BindControl(transform4, ref LbResource, "Label_Resource");
			Transform transform5 = NkUtil.GetChildNoRecursive(transform, "Cash");
			BindControl(transform5, ref BtnBuyCash, "BuyButton");
			BindControl(transform5, ref LbCash, "Label_Cash");
		}

		public void Initialize()
		{
		}

		public void Release()
		{
		}
	}

	/// <summary>
	/// Holds only the close button. Its enabled flag follows the spin state through SetActionSpin.
	/// </summary>
	public class TopRightCtrl
	{
		public UIButtonEx BtnClose;

		public TopRightCtrl(GameObject uiObject)
		{
			Transform transform = NkUtil.GetChildNoRecursive(uiObject.transform, "TopRight");
			BindControl(transform, ref BtnClose, "CloseButton");
		}

		public void Initialize()
		{
		}

		public void Release()
		{
		}

		/// <summary>
		/// Disables the close button component while a spin runs. OnClickClose also rejects closing
		/// during WaitAction and Action.
		/// </summary>
		public void SetActionSpin(bool action)
		{
			BtnClose.enabled = !action;
		}
	}

	/// <summary>
	/// Owns the tab toggles, the per-type info panels, the wheel and its eight items, the power
	/// bar, and the ready, start and reset buttons. The dialog calls into it for display changes
	/// and never owns these widgets directly.
	/// </summary>
	public class CenterCtrl
	{
		/// <summary>
		/// Holds the value of the last SetType call. InitRouletteCost branches on this field rather
		/// than on its own parameter.
		/// </summary>
		public NrRoulette.eSlotType slotType;

		public UIButtonEx BtnTapNormal;

		public UIButtonEx BtnTapSpecial;

		public UIToggle TogTapNormal;

		public UIToggle TogTapSpecial;

		public GameObject ObjTapNormalNotice;

		public GameObject ObjTapSpecialNotice;

		public GameObject ObjInfoNormal;

		public UILabel LbSpinNumDaily;

		public UILabel LbSpinTimeDaily;

		public UILabel LbSpinNumVip;

		public UILabel LbSpinTimeVip;

		public GameObject ObjInfoSpecial;

		public UILabel LbSpinNumSpecial;

		public UILabel LbInfo;

		public GameObject ObjRoulette;

		public GameObject ObjRouletteWheel;

		public GameObject ObjRouletteWheelCenter;

		public UIEventTrigger EventRoulette;

		public List<WheelItemCtrl> listWheelItem;

		public GameObject ObjPowerBar;

		public UISprite SprPowerBar;

		public GameObject ObjPowerBarMarker;

		public UIButtonEx BtnReady;

		public UIButtonEx BtnReset;

		public UILabel LbReadyTicketNum;

		public UIGrid GridReady;

		public GameObject ObjReadyTicketInfo;

		public UIButtonEx BtnStart;

		public UILabel LbStartTicketNum;

		public UILabel LbResetCashCost;

		public UILabel LbResetTime;

		public UIGrid GridStart;

		public GameObject ObjStartTicketInfo;

		public CenterCtrl(GameObject uiObject)
		{
			Transform transform = NkUtil.GetChildNoRecursive(uiObject.transform, "Center");
			Transform transform2 = NkUtil.GetChildNoRecursive(transform, "Contents");
			// Each tab GameObject is bound twice, once as a button for the click handler and once
			// as a toggle for the selected look. SetTapTogBtn enables and disables both.
			BindControl(transform2, ref BtnTapNormal, "Checkbox_Default");
			BindControl(transform2, ref BtnTapSpecial, "Checkbox_Special");
			BindControl(transform2, ref TogTapNormal, "Checkbox_Default");
			BindControl(transform2, ref TogTapSpecial, "Checkbox_Special");
			ObjTapNormalNotice = NkUtil.GetChild(TogTapNormal.transform, "Available").gameObject;
			ObjTapSpecialNotice = NkUtil.GetChild(TogTapSpecial.transform, "Available").gameObject;
			Transform transform3 = NkUtil.GetChild(transform2, "MyInfo_Default");
			ObjInfoNormal = transform3.gameObject;
			BindControl(transform3, ref LbSpinNumDaily, "Label_TodaySpinNum");
			BindControl(transform3, ref LbSpinTimeDaily, "Label_TodaySpinTime");
			BindControl(transform3, ref LbSpinNumVip, "Label_TimeRemainingNum");
			BindControl(transform3, ref LbSpinTimeVip, "Label_TimeRemainingTime");
			Transform transform4 = NkUtil.GetChild(transform2, "MyInfo_Special");
			ObjInfoSpecial = transform4.gameObject;
			BindControl(transform4, ref LbSpinNumSpecial, "Label_SpecialSpinNum");
			BindControl(transform2, ref LbInfo, "Label_info");
			Transform transform5 = NkUtil.GetChildNoRecursive(transform, "Roulette");
			ObjRoulette = transform5.gameObject;
			ObjRouletteWheel = NkUtil.GetChild(ObjRoulette, "Sprite_Wheel");
			// A UIEventTrigger is added to the wheel sprite when it has none, so BindUIEvents
			// always has drag events to subscribe to.
			EventRoulette = ObjRouletteWheel.GetComponent<UIEventTrigger>();
			if (null == EventRoulette)
			{
				EventRoulette = ObjRouletteWheel.AddComponent<UIEventTrigger>();
			}
			listWheelItem = new List<WheelItemCtrl>();
			Transform transform6 = NkUtil.GetChildNoRecursive(transform5, "Sprite_Wheel");
			// The wheel has exactly eight items, named item_01 to item_08. That count matches the
			// 45-degree slot width used in PickUpRouletteItem (8 × 45 = 360).
			for (int i = 0; i < 8; i++)
			{
				string name = string.Format("item_0{0}", i + 1);
				Transform childNoRecursive = NkUtil.GetChildNoRecursive(transform6, name);
				WheelItemCtrl wheelItemCtrl = new WheelItemCtrl(childNoRecursive.gameObject);
				// SetData resolves the item table entry and the icon atlas at once, so both must
				// be loadable while the dialog is being bound.
				wheelItemCtrl.SetData(i, 99998, 1, 1000, false);
				listWheelItem.Add(wheelItemCtrl);
			}
			ObjRouletteWheelCenter = NkUtil.GetChild(transform5, "Sprite_Wheel_Middle").gameObject;
			Transform transform7 = NkUtil.GetChildNoRecursive(transform, "Bar");
			ObjPowerBar = NkUtil.GetChild(transform7, "Bar").gameObject;
			BindControl(transform7, ref SprPowerBar, "Sprite_Bar");
			ObjPowerBarMarker = NkUtil.GetChild(transform7, "Sprite_BarControl").gameObject;
			Transform transform8 = NkUtil.GetChildNoRecursive(transform, "Button_Start");
			BindControl(transform8, ref BtnReady, "Button_Start");
			BindControl(transform8, ref GridReady, "Grid");
			BindControl(transform8, ref LbReadyTicketNum, "Label_TicketNum");
			ObjReadyTicketInfo = NkUtil.GetChild(transform8, "TicketInfo").gameObject;
			Transform transform9 = NkUtil.GetChildNoRecursive(transform, "Button_Start2");
			BindControl(transform9, ref BtnStart, "Button_Start2");
			BindControl(transform9, ref GridStart, "Grid");
			BindControl(transform9, ref LbStartTicketNum, "Label_TicketNum");
			ObjStartTicketInfo = NkUtil.GetChild(transform9, "TicketInfo").gameObject;
			Transform transform10 = NkUtil.GetChildNoRecursive(transform, "Button_Reset");
			BindControl(transform10, ref LbResetCashCost, "Label_GemNum");
			BindControl(transform10, ref LbResetTime, "Label_ResetTime");
			BindControl(transform10, ref BtnReset, "Button_Reset");
			// Shows the normal reset cost at first. SetType overwrites this label with the cost
			// for whichever type is selected.
			LbResetCashCost.text = TableRoulette.resetCostNormal.ToString();
		}

		public void Initialize()
		{
		}

		public void Release()
		{
		}

		/// <summary>
		/// Copies rewards onto the wheel items by index, marking any reward with take &gt; 0 as
		/// already taken so its cover shows. The reward array must not be longer than
		/// listWheelItem, which holds eight entries.
		/// </summary>
		public void SetRouletteData(CUser.ROULETTE_DATA rouletteData)
		{
			PROTOCOL.COMMON.ROULETTE_REWARD[] rewardData = rouletteData.GetRewardData();
			for (int i = 0; i < rewardData.Length; i++)
			{
				PROTOCOL.COMMON.ROULETTE_REWARD rOULETTE_REWARD = rewardData[i];
				listWheelItem[i].SetData(i, rOULETTE_REWARD.kind, rOULETTE_REWARD.level, rOULETTE_REWARD.num, rOULETTE_REWARD.take > 0);
			}
		}

		/// <summary>
		/// Selects the tab, shows the matching info panel, and recomputes the counters and
		/// countdowns from CUser. Update_RouletteTime calls it every 0.5 s, which is what keeps the
		/// countdown labels ticking.
		/// </summary>
		public void SetType(NrRoulette.eSlotType type)
		{
			slotType = type;
			if (slotType == NrRoulette.eSlotType.normal)
			{
				// optionCanBeNone is raised only while the tab is forced on and then lowered
				// again, so the user cannot clear the selected tab afterwards.
				TogTapNormal.optionCanBeNone = true;
				TogTapNormal.value = true;
				TogTapNormal.optionCanBeNone = false;
				ObjInfoNormal.SetActive(true);
				ObjInfoSpecial.SetActive(false);
				int ticketNum = NrTSingleton<CUser>.Instance.roulette_Normal.TicketNum;
				int ticketDailyNum = NrTSingleton<CUser>.Instance.roulette_Normal.TicketDailyNum;
				int ticketVipNum = NrTSingleton<CUser>.Instance.roulette_Normal.TicketVipNum;
				// The VIP ticket maximum comes from the VIP table for the user's VipExp. It is
				// shown as "current / max", so 2 of 5 reads "2 / 5".
				int vipData = (int)NrTSingleton<TableVipInfo>.Instance.GetVipData(DEFINE.GameDefine.eVipKind.SPECIAL_ROULETTE_GAUGE, NrTSingleton<CUser>.Instance.VipExp);
				long ticketDailyTime = NrTSingleton<CUser>.Instance.roulette_Normal.TicketDailyTime;
				// The next free daily ticket falls due one cooldown after the last daily ticket
				// time.
				long ticketNextTime = ticketDailyTime + TableRoulette.normalDailyTicketCoolTime;
				long normalVipTicketResetTime = TableRoulette.normalVipTicketResetTime;
				long rouletteResetTime = NrTSingleton<CUser>.Instance.roulette_Normal.RouletteResetTime;
				long num = rouletteResetTime + TableRoulette.normalRouletteResetTime;
				long serverCurTime = PublicMethod.GetServerCurTime();
				string empty = string.Empty;
				// The label shows the daily count and appends "+ N" only when extra tickets are
				// positive. For example, 1 daily and 3 extra reads "1 + 3 ", while 0 extra reads
				// just "1 ".
				empty = string.Format("{0} ", ticketDailyNum);
				if (0 < ticketNum)
				{
					empty += string.Format("+ {0} ", ticketNum);
				}
				LbSpinNumDaily.text = empty;
				// The countdown to the next daily ticket appears only once daily tickets run out,
				// and it is clamped at 0 so it never shows a negative time.
				if (ticketDailyNum <= 0)
				{
					int num2 = (int)(ticketNextTime - serverCurTime);
					if (num2 < 0)
					{
						num2 = 0;
					}
					LbSpinTimeDaily.text = GlobalFunc.TimeToString(num2);
				}
				else
				{
					LbSpinTimeDaily.text = "-";
				}
				empty = string.Format("{0} / {1}", ticketVipNum, vipData);
				LbSpinNumVip.text = empty;
				System.DateTime dueDateServerTime = PublicMethod.GetDueDateServerTime(serverCurTime);
				// Converts the server time to seconds since midnight, subtracts that from the
				// reset second-of-day, and wraps negative results by a day. For example, a reset
				// at 18000 (05:00) at 20:00 (72000) gives -54000, which becomes 32400, that is 9
				// hours.
				int num3 = dueDateServerTime.Hour * 60 * 60 + dueDateServerTime.Minute * 60 + dueDateServerTime.Second;
				num3 = (int)(normalVipTicketResetTime - num3);
				if (num3 < 0)
				{
					num3 = 86400 + num3;
				}
				LbSpinTimeVip.text = GlobalFunc.TimeToString(num3);
				// Reuses num3 for the countdown until the wheel resets itself: the last reset time
				// plus the reset period, minus now, clamped at 0.
				num3 = (int)(num - serverCurTime);
				if (num3 < 0)
				{
					num3 = 0;
				}
				LbResetTime.text = GlobalFunc.TimeToString(num3);
				LbResetCashCost.text = TableRoulette.resetCostNormal.ToString();
			}
			else
			{
				TogTapSpecial.optionCanBeNone = true;
				TogTapSpecial.value = true;
				TogTapSpecial.optionCanBeNone = false;
				ObjInfoNormal.SetActive(false);
				ObjInfoSpecial.SetActive(true);
				int ticketNum2 = NrTSingleton<CUser>.Instance.roulette_Special.TicketNum;
				long rouletteResetTime2 = NrTSingleton<CUser>.Instance.roulette_Special.RouletteResetTime;
				long num4 = rouletteResetTime2 + TableRoulette.specialRouletteResetTime;
				long serverCurTime2 = PublicMethod.GetServerCurTime();
				LbSpinNumSpecial.text = ticketNum2.ToString();
				int num5 = (int)(num4 - serverCurTime2);
				if (num5 < 0)
				{
					num5 = 0;
				}
				LbResetTime.text = GlobalFunc.TimeToString(num5);
				LbResetCashCost.text = TableRoulette.resetCostSpecial.ToString();
			}
			// Must run after slotType has been assigned above, because InitRouletteCost reads that
			// field.
			InitRouletteCost(slotType);
		}

		/// <summary>
		/// Swaps between the ready/reset pair and the start button. The gauge fill goes back to 0
		/// either way, so a new Ready always starts from an empty bar.
		/// </summary>
		public void SetRouletteReady(bool ready)
		{
			if (ready)
			{
				BtnReady.gameObject.SetActive(false);
				BtnReset.gameObject.SetActive(false);
				BtnStart.gameObject.SetActive(true);
				ObjPowerBar.SetActive(true);
				ObjPowerBarMarker.SetActive(false);
				SprPowerBar.fillAmount = 0f;
			}
			else
			{
				BtnReady.gameObject.SetActive(true);
				BtnReset.gameObject.SetActive(true);
				BtnStart.gameObject.SetActive(false);
				ObjPowerBar.SetActive(false);
				ObjPowerBarMarker.SetActive(false);
				SprPowerBar.fillAmount = 0f;
			}
		}

		/// <summary>
		/// Places the marker at the bar's current fill point, one bar height below it. For example,
		/// a bar 400 wide at fill 0.5 puts the marker 200 units right of the bar's local x.
		/// </summary>
		public void SetPowerMark(bool active)
		{
			if (!active)
			{
				ObjPowerBarMarker.SetActive(false);
				return;
			}
			ObjPowerBarMarker.SetActive(true);
			Vector3 localPosition = new Vector3(SprPowerBar.transform.localPosition.x, SprPowerBar.transform.localPosition.y, 0f);
			float height = SprPowerBar.height;
			float width = SprPowerBar.width;
			localPosition.x += width * SprPowerBar.fillAmount;
			localPosition.y -= height;
			ObjPowerBarMarker.transform.localPosition = localPosition;
		}

		public void SetActionSpin(bool active)
		{
			BtnStart.gameObject.SetActive(!active);
		}

		public void SetPowerFillAmount(float value)
		{
			SprPowerBar.fillAmount = value;
		}

		public float GetPowerFillAmount()
		{
			return SprPowerBar.fillAmount;
		}

		/// <summary>
		/// Returns the index of the first wheel item whose kind, level, count and taken flag all
		/// match, or -1 when none does. If two slots hold the same reward, the lower index wins.
		/// </summary>
		public int GetItemSlot(int itemKind, int itemLevel, int itemNum, bool take)
		{
			for (int i = 0; i < listWheelItem.Count; i++)
			{
				if (listWheelItem[i].rewardKind == itemKind && listWheelItem[i].rewardLevel == itemLevel && listWheelItem[i].rewardNum == itemNum && listWheelItem[i].takeItem == take)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Writes an absolute z rotation and discards any x or y rotation the wheel had.
		/// </summary>
		public void SetRouletteAngle(float angle)
		{
			Vector3 eulerAngles = new Vector3(0f, 0f, angle);
			ObjRouletteWheel.transform.eulerAngles = eulerAngles;
		}

		public float GetRouletteAngle()
		{
			return ObjRouletteWheel.transform.eulerAngles.z;
		}

		public void SetTapTogBtn(bool active)
		{
			TogTapNormal.enabled = active;
			TogTapSpecial.enabled = active;
			BtnTapNormal.enabled = active;
			BtnTapSpecial.enabled = active;
		}

		/// <summary>
		/// Branches on the slotType field, so call SetType first. Only the special type shows the
		/// ticket cost. The grids are repositioned after the ticket info is shown or hidden so the
		/// button layout closes up or makes room.
		/// </summary>
		public void InitRouletteCost(NrRoulette.eSlotType type)
		{
			if (slotType == NrRoulette.eSlotType.normal)
			{
				ObjStartTicketInfo.SetActive(false);
				ObjReadyTicketInfo.SetActive(false);
				GridStart.Reposition();
				GridReady.Reposition();
			}
			else if (slotType == NrRoulette.eSlotType.special)
			{
				ObjStartTicketInfo.SetActive(true);
				ObjReadyTicketInfo.SetActive(true);
				GridStart.Reposition();
				GridReady.Reposition();
				int ticketCost = NrTSingleton<CUser>.Instance.roulette_Special.GetTicketCost();
				LbReadyTicketNum.text = ticketCost.ToString();
				LbStartTicketNum.text = ticketCost.ToString();
			}
		}

		/// <summary>
		/// Lights the tab's "Available" marker whenever that type's total tickets cover one spin's
		/// cost. For example, 3 tickets at a cost of 3 gives 0, which still counts as available.
		/// </summary>
		public void CheckTapNotice()
		{
			int num = NrTSingleton<CUser>.Instance.roulette_Normal.TicketTotalNum - NrTSingleton<CUser>.Instance.roulette_Normal.GetTicketCost();
			int num2 = NrTSingleton<CUser>.Instance.roulette_Special.TicketTotalNum - NrTSingleton<CUser>.Instance.roulette_Special.GetTicketCost();
			if (0 <= num)
			{
				ObjTapNormalNotice.SetActive(true);
			}
			else
			{
				ObjTapNormalNotice.SetActive(false);
			}
			if (0 <= num2)
			{
				ObjTapSpecialNotice.SetActive(true);
			}
			else
			{
				ObjTapSpecialNotice.SetActive(false);
			}
		}
	}

	/// <summary>
	/// One wheel slot. It stores the reward identity that GetItemSlot matches against, plus the
	/// icon, the count label and the taken cover.
	/// </summary>
	public class WheelItemCtrl
	{
		public int rouletteSlotNum;

		public int rewardKind;

		public int rewardLevel;

		public int rewardNum;

		public bool takeItem;

		public GameObject ObjWheel;

		public GameObject ObjCover;

		public UILabel LbItemNum;

		public UISlicedSprite SprIcon;

		public WheelItemCtrl(GameObject target)
		{
			ObjWheel = target;
			ObjCover = NkUtil.GetChild(target, "Sprite_cover");
			BindControl(target.transform, ref LbItemNum, "Label_itemNum");
			BindControl(target.transform, ref SprIcon, "Sprite_itemicon");
		}

		public void SetData(int _rouletteSlotNum, int _rewardKind, int _rewardLevel, int _rewardNum, bool _takeItem)
		{
			rouletteSlotNum = _rouletteSlotNum;
			rewardKind = _rewardKind;
			rewardLevel = _rewardLevel;
			rewardNum = _rewardNum;
			takeItem = _takeItem;
			// A negative slot or kind blanks the icon and label and returns before any table
			// lookup. The cover state is left as it was.
			if (_rouletteSlotNum < 0 || _rewardKind < 0)
			{
				LbItemNum.text = string.Empty;
				SprIcon.spriteName = string.Empty;
				return;
			}
			BaseTable.NrItemBasicInfo itemInfo = NrTSingleton<BaseTable.TableItemBasicInfo>.Instance.Get(_rewardKind, _rewardLevel);
			if (itemInfo == null)
			{
				NDebug.LogError("[RouletteDlg] SetData Slot:{0} Kind:{1} Level:{2} 아이템 데이터는 없습니다. (ItemBasicInfo)", _rouletteSlotNum, _rewardKind, _rewardLevel);
				LbItemNum.text = string.Empty;
				SprIcon.spriteName = string.Empty;
			}
			else
			{
				// The icon atlas is loaded by name from ArtResources/UI. A missing item entry,
				// missing asset or missing UIAtlas each blanks the slot, and in those cases
				// SetTakeITem is not reached, so the cover keeps its earlier state.
				string text = string.Format("ArtResources/UI/{0}", itemInfo.icon_atlas);
				GameObject gameObject = TsLoaderManager.Instance.Load_Object(text, TsLoadRequest.LoadType.None);
				if (null == gameObject)
				{
					NDebug.LogError(string.Format("[RouletteDlg SetData] 해당 아틀라스가 없습니다. atlas:{0}", text));
					LbItemNum.text = string.Empty;
					SprIcon.spriteName = string.Empty;
				}
				else
				{
					UIAtlas component = gameObject.GetComponent<UIAtlas>();
					if (null == component)
					{
						NDebug.LogError(string.Format("[RouletteDlg SetData] 해당 아틀라스가 없습니다. atlas:{0}", text));
						LbItemNum.text = string.Empty;
						SprIcon.spriteName = string.Empty;
					}
					else
					{
						SprIcon.atlas = component;
						SprIcon.spriteName = itemInfo.icon_sprite;
						if (itemInfo.itemType == GameDef.eITEM_TYPE.KNIGHT_BUFF)
						{
							// For KNIGHT_BUFF items, rewardNum is shown as a duration through
							// TimeToString rather than as a count.
							LbItemNum.text = GlobalFunc.TimeToString(rewardNum);
						}
						else
						{
							string text2 = string.Empty;
							// Counts of 100000 or more are shown in thousands using integer
							// division. For example, 123456 becomes "123K" and 99999 stays
							// "99,999", with the digit separator taken from the current culture.
							text2 = ((rewardNum < 100000) ? string.Format("{0:N0}", rewardNum) : string.Format("{0:N0}K", rewardNum / 1000));
							LbItemNum.text = text2;
						}
						SetTakeITem(takeItem);
					}
				}
			}
		}

		/// <summary>
		/// Stores the flag and shows the cover when it is true. GetItemSlot later matches on this
		/// takeItem value.
		/// </summary>
		public void SetTakeITem(bool pick)
		{
			takeItem = pick;
			ObjCover.SetActive(takeItem);
		}
	}

	/// <summary>
	/// Holds only the market button, which OnClickMarket handles.
	/// </summary>
	public class BottomLeftCtrl
	{
		public UIButton BtnMarket;

		public BottomLeftCtrl(GameObject uiObject)
		{
			Transform transform = NkUtil.GetChildNoRecursive(uiObject.transform, "BottomLeft");
			BindControl(transform, ref BtnMarket, "Button_Market");
		}

		public void Initialize()
		{
		}

		public void Release()
		{
		}
	}

	/// <summary>
	/// The tuning numbers below appear again as literals in Update_RotateSlot, PickUpRouletteItem
	/// and Update_RouletteDrag, so those call sites are what actually set the behaviour.
	/// </summary>
	private const float ACCEL_SPEED = 1.015f;

	private const float REDUCE_SPEED = 0.999999f;

	private const float START_SPEED = 200f;

	private const float MAX_SPEED = 1500f;

	private const float CIRCLE = 360f;

	private const float DAMP_VALUE = 15f;

	private const float DELTA_VALUE = 30f;

	private const float REDUCE_VALUE = 0.07f;

	public static string UI_NAME = "Roulette";

	private TopCtrl topCtrl;

	private TopRightCtrl topRightCtrl;

	private CenterCtrl centerCtrl;

	private BottomLeftCtrl bottomLeftCtrl;

	/// <summary>
	/// The world position of the wheel's middle sprite, captured in Init. Update_RouletteDrag uses
	/// it as the pivot for its turn-direction test.
	/// </summary>
	private Vector3 wheelCenter = Vector3.zero;

	/// <summary>
	/// Set while the pointer drags over the wheel in Idle, and cleared on drag-out or whenever the
	/// state leaves Idle and Ready.
	/// </summary>
	private bool rouletteDragMode;

	private eRouletteState rouletteState = eRouletteState.Idle;

	/// <summary>
	/// Once true, it stops the slow automatic rotation in Update_RouletteState. A drag or a spin
	/// sets it, and Open clears it.
	/// </summary>
	private bool firstSpinFlag;

	/// <summary>
	/// The reward chosen for the current spin, set in PickUpRouletteItem. InitStateGetReward treats
	/// any negative value as "no pick" and returns straight to Idle.
	/// </summary>
	private int pickKind = -1;

	private int pickLevel = -1;

	private int pickNum = -1;

	public NrRoulette.eSlotType rouletteType;

	public CUser.ROULETTE_DATA rouletteData;

	public UIForm.CallBackClose callBackCloseEvent;

	/// <summary>
	/// Earliest realtime at which Reset may be pressed again, which gives a 0.3 s debounce.
	/// </summary>
	private float lastResetTime;

	/// <summary>
	/// Set when InitRouletteData is called outside Idle. Update_InitRouletteDataCheck replays the
	/// call once the state is back to Idle.
	/// </summary>
	private bool needInitRoulette;

	/// <summary>
	/// Records that this dialog turned on the global UIUtil.DisableEsc, so that only this dialog
	/// turns it back off, in InitStateIdle or InitStateGetReward.
	/// </summary>
	private bool disableEsc;

	private float lastUpdateRouletteTime;

	/// <summary>
	/// Phase of the power gauge in degrees, kept in [0, 180) by the modulo in Update_PowerBar.
	/// </summary>
	private float powerGauge;

	private bool powerGaugeSound;

	/// <summary>
	/// rotateSlotAccel, rotateSlotPower, rotateSlotSpeed and rotateSlotReduce are the spin's
	/// remaining acceleration distance, remaining total degrees, current degrees per second and
	/// speed-to-distance factor. PickUpRouletteItem sets all four.
	/// </summary>
	private float rotateSlotAccel;

	private float rotateSlotPower;

	private float rotateSlotSpeed;

	private float rotateSlotReduce;

	/// <summary>
	/// Signed angular momentum gathered from drags. Update_RouletteDrag spends and decays it each
	/// frame.
	/// </summary>
	private float dampPower;

	/// <summary>
	/// Vector3.one acts as the "no previous drag sample" marker, so the first sample after a reset
	/// only records a position and adds no momentum.
	/// </summary>
	private Vector3 beforeDragPos = Vector3.one;

	public override void OpenInitialize()
	{
	}

	/// <summary>
	/// The controllers must exist before BindUIEvents and Init run, because both dereference them.
	/// </summary>
	public override void BindUIControls()
	{
		topCtrl = new TopCtrl(base.UIObject);
		topRightCtrl = new TopRightCtrl(base.UIObject);
		centerCtrl = new CenterCtrl(base.UIObject);
		bottomLeftCtrl = new BottomLeftCtrl(base.UIObject);
	}

	public override void BindUIEvents()
	{
		BindEvent(topRightCtrl.BtnClose, OnClickClose);
		BindEvent(topCtrl.BtnHelpVip, OnClickVip);
		BindEvent(topCtrl.BtnBuyScore, OnClickExploit);
		BindEvent(topCtrl.BtnBuyCash, OnClickCash);
		BindEvent(centerCtrl.BtnReady, OnClickReady);
		BindEvent(centerCtrl.BtnStart, OnClickStart);
		BindEvent(centerCtrl.BtnReset, OnClickReset);
		BindEvent(centerCtrl.BtnTapNormal, OnClickTapNormal);
		BindEvent(centerCtrl.BtnTapSpecial, OnClickTapSpecial);
		EventDelegate.Add(centerCtrl.EventRoulette.onDragOut, OnDragOutRoulette);
		EventDelegate.Add(centerCtrl.EventRoulette.onDragOver, OnDragOverRoulette);
		BindEvent(bottomLeftCtrl.BtnMarket, OnClickMarket);
	}

	/// <summary>
	/// Captures the wheel centre only after the controllers are bound. It is taken once, so later
	/// moves of the wheel are not reflected.
	/// </summary>
	public override void Init()
	{
		topCtrl.Initialize();
		topRightCtrl.Initialize();
		centerCtrl.Initialize();
		bottomLeftCtrl.Initialize();
		wheelCenter = centerCtrl.ObjRouletteWheelCenter.transform.position;
	}

	/// <summary>
	/// Invokes the close callback at most once, then clears it so a second close does not repeat
	/// it.
	/// </summary>
	public override void CloseProcess()
	{
		if (callBackCloseEvent != null)
		{
			callBackCloseEvent();
			callBackCloseEvent = null;
		}
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	/// <summary>
	/// Nothing opens when CUser reports roulette_Init as false. Otherwise the wheel starts at a
	/// random angle and the dialog enters Idle, which also re-enables the tabs and releases Esc if
	/// this dialog held it.
	/// </summary>
	public override void Open()
	{
		if (!NrTSingleton<CUser>.Instance.roulette_Init)
		{
			NDebug.LogError("[RouletteDlg] rouletteData InitFail. roulette_Init = false");
		}
		else
		{
			base.Open();
			firstSpinFlag = false;
			base.gameObject.transform.localScale = Vector3.one;
			InitRouletteData();
			centerCtrl.SetRouletteAngle(Random.Range(0f, 359.9f));
			InitStateIdle();
		}
	}

	/// <summary>
	/// Deferred data initialisation runs first, so a refresh queued during a spin is applied before
	/// the state, timer, gauge, spin and drag steps of the same frame.
	/// </summary>
	public override void Update()
	{
		Update_InitRouletteDataCheck();
		Update_UserPoint();
		Update_RouletteState();
		Update_RouletteTime();
		Update_PowerBar();
		Update_RotateSlot();
		Update_RouletteDrag();
	}

	/// <summary>
	/// Closing is refused only in WaitAction and Action, that is while a request is pending or the
	/// wheel is spinning.
	/// </summary>
	public void OnClickClose()
	{
		if (rouletteState == eRouletteState.Idle || rouletteState == eRouletteState.Ready || rouletteState == eRouletteState.GetReward || rouletteState == eRouletteState.Reset)
		{
			Close();
		}
	}

	public void OnClickVip()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			UIFormManager.Instance.OpenUIForm<VipInfoDlg>("VipInfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
		}
	}

	/// <summary>
	/// The reset itself happens in ResetRoulette, called back from the confirm box. Presses within
	/// 0.3 s of the previous one are ignored, and the box is offered only in Idle.
	/// </summary>
	public void OnClickReset()
	{
		if (!(lastResetTime > Time.realtimeSinceStartup))
		{
			lastResetTime = Time.realtimeSinceStartup + 0.3f;
			if (rouletteState == eRouletteState.Idle)
			{
				string text = NTextManager.Instance.GetText("interface", 2878);
				string text2 = NTextManager.Instance.GetText("interface", 2786);
				string msgFormat = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msgFormat, new object[]
				{
					text2,
					"param",
					rouletteData.ResetCost
				});
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, ResetRoulette, null, text, msgFormat, "Reset");
			}
		}
	}

	/// <summary>
	/// Enters Ready only when total tickets cover the cost. When they don't, the normal type shows
	/// a plain notice, while the special type shows a box whose confirm goes to the ticket market.
	/// </summary>
	public void OnClickReady()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			int num = 0;
			int num2 = 0;
			num = rouletteData.TicketTotalNum;
			num2 = num - rouletteData.GetTicketCost();
			if (0 <= num2)
			{
				SetRouletteState(eRouletteState.Ready);
				InitStateReady();
				return;
			}
			if (rouletteData.RouletteType == NrRoulette.eSlotType.normal)
			{
				string text = NTextManager.Instance.GetText("interface", 2878);
				string msgFormat = NTextManager.Instance.GetText("interface", 3006);
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, text, msgFormat);
			}
			else if (rouletteData.RouletteType == NrRoulette.eSlotType.special)
			{
				string text2 = NTextManager.Instance.GetText("interface", 2878);
				string msgFormat2 = NTextManager.Instance.GetText("interface", 2936);
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, MoveMarketTicket, null, text2, msgFormat2);
			}
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.Log("[RouletteDlg] 티켓 부족 type:{0} before:{1} after:{2}", rouletteData.RouletteType, num, num2);
			}
		}
	}

	/// <summary>
	/// Checks the ticket count again, because it may have changed since Ready. On success it
	/// switches to WaitAction before sending, so further Start clicks fail the Ready check. The
	/// wheel moves only once PickRouletteItem is called.
	/// </summary>
	public void OnClickStart()
	{
		if (rouletteData == null)
		{
			InitStateIdle();
		}
		else if (rouletteState == eRouletteState.Ready)
		{
			AudioManager.Instance.PlaySFX(base.gameObject, "etc/ui_sfx_powergage_complete", false, AudioManager.ePlayType.OVERLAP);
			int num = 0;
			int num2 = 0;
			num = rouletteData.TicketTotalNum;
			num2 = num - rouletteData.GetTicketCost();
			if (0 > num2)
			{
				if (NrTSingleton<CUser>.Instance.HashLogWrite)
				{
					NDebug.Log("[RouletteDlg] 티켓 부족 type:{0} before:{1} after:{2}", rouletteData.RouletteType, num, num2);
				}
				InitStateIdle();
			}
			else
			{
				InitStateWaitAction();
				PROTOCOL.GAME.GS_ROULETTE_ACTION_REQ gS_ROULETTE_ACTION_REQ = new PROTOCOL.GAME.GS_ROULETTE_ACTION_REQ();
				gS_ROULETTE_ACTION_REQ.type = (byte)rouletteData.RouletteType;
				gS_ROULETTE_ACTION_REQ.uid = NrTSingleton<CUser>.Instance.UID;
				gS_ROULETTE_ACTION_REQ.beforeTicketNum = num;
				gS_ROULETTE_ACTION_REQ.afterTicketNum = num2;
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ROULETTE_ACTION_REQ, gS_ROULETTE_ACTION_REQ);
			}
		}
	}

	public void OnClickExploit()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			MoveMarket(PVP_BuildSelectDlg.eTabType.TT_EXPLOITBOOST);
		}
	}

	public void OnClickCash()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			MoveMarket(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
		}
	}

	/// <summary>
	/// Switching tabs is allowed only in Idle. SetRouletteType updates rouletteData, and
	/// InitRouletteData then redraws the wheel items for that type.
	/// </summary>
	public void OnClickTapNormal()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			SetRouletteType(NrRoulette.eSlotType.normal);
			InitRouletteData();
		}
	}

	public void OnClickTapSpecial()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			SetRouletteType(NrRoulette.eSlotType.special);
			InitRouletteData();
		}
	}

	/// <summary>
	/// Drags start only in Idle, and starting one also stops the idle auto-rotation for as long as
	/// the dialog stays open.
	/// </summary>
	public void OnDragOverRoulette()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			rouletteDragMode = true;
			firstSpinFlag = true;
		}
	}

	public void OnDragOutRoulette()
	{
		rouletteDragMode = false;
		beforeDragPos = Vector3.one;
	}

	/// <summary>
	/// Hides this dialog rather than closing it. The market's close callback, CallBackCloseMarket,
	/// shows it again.
	/// </summary>
	public void OnClickMarket()
	{
		if (rouletteState == eRouletteState.Idle)
		{
			Hide();
			PVP_BuildSelectDlg pVP_BuildSelectDlg = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != pVP_BuildSelectDlg)
			{
				pVP_BuildSelectDlg.SetDefaultTap(PVP_BuildSelectDlg.eTabType.TT_ROULETTE);
				pVP_BuildSelectDlg.Open();
				pVP_BuildSelectDlg.callBackCloseEvent = CallBackCloseMarket;
			}
		}
	}

	/// <summary>
	/// Besides re-showing this dialog, it closes LobbyMainDlg.
	/// </summary>
	public void CallBackCloseMarket()
	{
		Show();
		UIFormManager.Instance.CloseUIForm<LobbyMainDlg>(string.Empty);
	}

	/// <summary>
	/// Parses the current label texts back to numbers and rewrites a label only when the live value
	/// differs. An empty label parses as -1, which forces the first write.
	/// </summary>
	public void Update_UserPoint()
	{
		string text = topCtrl.LbCash.text.Replace(",", string.Empty);
		string text2 = topCtrl.LbResource.text.Replace(",", string.Empty);
		string text3 = topCtrl.LbScore.text.Replace(",", string.Empty);
		string text4 = topCtrl.LbLevelVip.text.Replace("Lv.", string.Empty);
		text4 = text4.Replace(",", string.Empty);
		int num = -1;
		int num2 = -1;
		int num3 = -1;
		int num4 = -1;
		if (text != string.Empty)
		{
			num = int.Parse(text, NumberStyles.Integer | NumberStyles.AllowThousands);
		}
		if (text2 != string.Empty)
		{
			num2 = int.Parse(text2, NumberStyles.Integer | NumberStyles.AllowThousands);
		}
		if (text3 != string.Empty)
		{
			num3 = int.Parse(text3, NumberStyles.Integer | NumberStyles.AllowThousands);
		}
		if (text4 != string.Empty)
		{
			num4 = int.Parse(text4, NumberStyles.Integer | NumberStyles.AllowThousands);
		}
		if (NrTSingleton<CUser>.Instance.Cash != num)
		{
			topCtrl.LbCash.text = NrTSingleton<CUser>.Instance.Cash.ToString("n0");
		}
		if (NrTSingleton<CTerritory>.Instance.GetRice() != num2)
		{
			topCtrl.LbResource.text = NrTSingleton<CTerritory>.Instance.GetRice().ToString("n0");
		}
		if (NrTSingleton<CUser>.Instance.Exploit != num3)
		{
			topCtrl.LbScore.text = NrTSingleton<CUser>.Instance.Exploit.ToString("n0");
		}
		if (NrTSingleton<CUser>.Instance.GetVipLevel() != num4)
		{
			num4 = NrTSingleton<CUser>.Instance.GetVipLevel();
			topCtrl.LbLevelVip.text = string.Format("Lv.{0:N0}", num4);
			int vipExp = NrTSingleton<CUser>.Instance.VipExp;
			int num5 = 0;
			int num6 = 0;
			// VIP progress is measured between the NEED_EXP of the current level and that of the
			// next level, either one being 0 when the table has no entry. For example, 1000 and
			// 3000 with VipExp 1800 gives 800/2000 and a bar of 0.4. A span of 0 or less fills the
			// bar and shows the max label instead.
			NrVipExp infoByLevel = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(num4);
			if (infoByLevel != null)
			{
				num5 = infoByLevel.NEED_EXP;
			}
			NrVipExp infoByLevel2 = NrTSingleton<TableVipExp>.Instance.GetInfoByLevel(num4 + 1);
			if (infoByLevel2 != null)
			{
				num6 = infoByLevel2.NEED_EXP;
			}
			int num7 = num6 - num5;
			int num8 = vipExp - num5;
			float value = 0f;
			value = ((0 >= num7) ? 1f : ((float)num8 / (float)num7));
			topCtrl.SldXpVip.value = value;
			topCtrl.LbVipExp.text = string.Format("{0:N0}/{1:N0}", num8, num7);
			if (0 < num7)
			{
				topCtrl.LbVipExp.gameObject.SetActive(true);
				topCtrl.LbVipExpMax.gameObject.SetActive(false);
			}
			else
			{
				topCtrl.LbVipExp.gameObject.SetActive(false);
				topCtrl.LbVipExpMax.gameObject.SetActive(true);
			}
		}
		// Refreshes the tab "Available" markers every frame, because ticket counts can change
		// while the dialog is open.
		centerCtrl.CheckTapNotice();
	}

	public eRouletteState GetRouletteState()
	{
		return rouletteState;
	}

	public void SetRouletteState(eRouletteState state)
	{
		rouletteState = state;
	}

	/// <summary>
	/// Turns the wheel slowly, 2 degrees per second clockwise, in Idle and Ready until the first
	/// drag or spin.
	/// </summary>
	private void Update_RouletteState()
	{
		if ((rouletteState == eRouletteState.Idle || rouletteState == eRouletteState.Ready) && !firstSpinFlag)
		{
			centerCtrl.ObjRouletteWheel.transform.Rotate(Vector3.forward, (0f - Time.deltaTime) * 2f);
		}
	}

	/// <summary>
	/// centerCtrl.SetType reads ticket data straight from CUser, so it does not depend on
	/// rouletteData being updated first. The reset cost is stored on the selected data object,
	/// where OnClickReset reads it.
	/// </summary>
	public void SetRouletteType(NrRoulette.eSlotType _rouletteType)
	{
		rouletteType = _rouletteType;
		centerCtrl.SetType(_rouletteType);
		if (rouletteType == NrRoulette.eSlotType.normal)
		{
			rouletteData = NrTSingleton<CUser>.Instance.roulette_Normal;
			rouletteData.ResetCost = TableRoulette.resetCostNormal;
		}
		else
		{
			rouletteData = NrTSingleton<CUser>.Instance.roulette_Special;
			rouletteData.ResetCost = TableRoulette.resetCostSpecial;
		}
	}

	/// <summary>
	/// Runs immediately only in Idle and otherwise is queued via needInitRoulette. With no data
	/// selected yet it falls back to the normal type. SetType runs after the rewards are applied so
	/// the labels match the fresh data.
	/// </summary>
	public void InitRouletteData()
	{
		if (rouletteState != 0)
		{
			needInitRoulette = true;
			return;
		}
		if (rouletteData == null)
		{
			SetRouletteType(NrRoulette.eSlotType.normal);
		}
		centerCtrl.SetRouletteData(rouletteData);
		centerCtrl.SetType(rouletteType);
		NrTSingleton<CUser>.Instance.roulette_Normal.InitCheckFlag();
		NrTSingleton<CUser>.Instance.roulette_Special.InitCheckFlag();
	}

	private void Update_InitRouletteDataCheck()
	{
		if (needInitRoulette && rouletteState == eRouletteState.Idle)
		{
			needInitRoulette = false;
			InitRouletteData();
		}
	}

	/// <summary>
	/// Only refreshes the counters and cost labels for the current type. The wheel items are left
	/// untouched.
	/// </summary>
	public void InitTicketData()
	{
		centerCtrl.SetType(rouletteType);
	}

	/// <summary>
	/// The common landing state after a spin, a failed start or a reward popup. It restores the
	/// ready/reset buttons and the tabs, and releases Esc only if this dialog had blocked it.
	/// </summary>
	public void InitStateIdle()
	{
		SetRouletteState(eRouletteState.Idle);
		SetActionSpin(false);
		centerCtrl.SetRouletteReady(false);
		centerCtrl.SetTapTogBtn(true);
		if (disableEsc)
		{
			disableEsc = false;
			UIUtil.DisableEsc = false;
		}
	}

	/// <summary>
	/// Zeroes the gauge phase so every Ready begins with an empty bar, and locks the tabs so the
	/// type cannot change mid-spin.
	/// </summary>
	public void InitStateReady()
	{
		SetRouletteState(eRouletteState.Ready);
		centerCtrl.SetRouletteReady(true);
		powerGauge = 0f;
		centerCtrl.SetTapTogBtn(false);
	}

	/// <summary>
	/// Blocks Esc while the action request is pending, so the dialog cannot be dismissed before the
	/// reply arrives.
	/// </summary>
	public void InitStateWaitAction()
	{
		SetRouletteState(eRouletteState.WaitAction);
		disableEsc = true;
		UIUtil.DisableEsc = true;
	}

	/// <summary>
	/// Hides Start, disables Close and the tabs, and pins the power marker where the gauge stopped.
	/// </summary>
	public void InitStateAction()
	{
		SetRouletteState(eRouletteState.Action);
		SetActionSpin(true);
		centerCtrl.SetTapTogBtn(false);
		centerCtrl.SetPowerMark(true);
		disableEsc = true;
		UIUtil.DisableEsc = true;
	}

	/// <summary>
	/// Requires a valid pick; otherwise it logs the problem and returns to Idle. It covers the
	/// matching not-yet-taken slot and opens RouletteAfterDlg, whose close callback brings this
	/// dialog back to Idle.
	/// </summary>
	public void InitStateGetReward()
	{
		if (0 > pickNum || 0 > pickLevel || 0 > pickKind)
		{
			NDebug.LogError("[RouletteDlg] InitStateGetReward Error - pickKind:{0} pickLevel:{1} pickNum:{2}", pickKind, pickLevel, pickNum);
			EndStateGetReward();
			return;
		}
		SetRouletteState(eRouletteState.GetReward);
		SetActionSpin(false);
		int itemSlot = centerCtrl.GetItemSlot(pickKind, pickLevel, pickNum, false);
		centerCtrl.listWheelItem[itemSlot].SetTakeITem(true);
		NrTSingleton<MailDetector>.Instance.checkNewMail();
		RouletteAfterDlg uIForm = UIFormManager.Instance.GetUIForm<RouletteAfterDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		uIForm.SetData(pickKind, pickLevel, pickNum);
		uIForm.callBackCloseEvent = EndStateGetReward;
		uIForm.Open();
		if (disableEsc)
		{
			disableEsc = false;
			UIUtil.DisableEsc = false;
		}
	}

	/// <summary>
	/// Only changes the state. Leaving Reset is not done in this class.
	/// </summary>
	public void InitStateReset()
	{
		SetRouletteState(eRouletteState.Reset);
	}

	private void EndStateGetReward()
	{
		NDebug.Log("[RouletteDlg] EndStateGetReward");
		InitStateIdle();
	}

	private void SetActionSpin(bool action)
	{
		centerCtrl.SetActionSpin(action);
		topRightCtrl.SetActionSpin(action);
	}

	/// <summary>
	/// Throttles SetType to once every 0.5 s of realtime, which keeps the countdown labels current
	/// without redrawing every frame.
	/// </summary>
	private void Update_RouletteTime()
	{
		if (!(lastUpdateRouletteTime > Time.realtimeSinceStartup))
		{
			lastUpdateRouletteTime = Time.realtimeSinceStartup + 0.5f;
			centerCtrl.SetType(rouletteType);
		}
	}

	/// <summary>
	/// Runs as the confirm box callback and re-checks Idle, since the state may have changed while
	/// the box was open. A nonzero rouletteType uses the special cost. If cash is short it shows
	/// system message 73 and sends nothing.
	/// </summary>
	private void ResetRoulette(string msg)
	{
		if (rouletteState == eRouletteState.Idle)
		{
			int num = 0;
			num = ((rouletteType != 0) ? TableRoulette.resetCostSpecial : TableRoulette.resetCostNormal);
			if (NrTSingleton<CUser>.Instance.Cash < num)
			{
				GlobalFunc.SetSystemMessageParam(73, string.Empty, string.Empty, string.Empty, string.Empty);
				NDebug.LogError("[RouletteDlg] Not enough cash. type:{0}, now:{1}, need:{2}", rouletteType, NrTSingleton<CUser>.Instance.Cash, num);
			}
			else
			{
				PROTOCOL.GAME.GS_ROULETTE_RESET_REQ gS_ROULETTE_RESET_REQ = new PROTOCOL.GAME.GS_ROULETTE_RESET_REQ();
				gS_ROULETTE_RESET_REQ.uid = NrTSingleton<CUser>.Instance.UID;
				gS_ROULETTE_RESET_REQ.type = (byte)rouletteType;
				gS_ROULETTE_RESET_REQ.beforeCash = NrTSingleton<CUser>.Instance.Cash;
				gS_ROULETTE_RESET_REQ.afterCash = NrTSingleton<CUser>.Instance.Cash - num;
				// The request carries the cash before and after the deduction. The dialog then
				// enters Reset, where Ready, tab and drag input are all ignored.
				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ROULETTE_RESET_REQ, gS_ROULETTE_RESET_REQ);
				InitStateReset();
			}
		}
	}

	/// <summary>
	/// The gauge phase advances by 100 degrees per second, and the fill is sin(phase), so it rises
	/// from 0 at 0° to 1 at 90° and falls back to 0 at 180°. Between 60° and 120° an extra
	/// per-frame step, peaking at 0.6 at 90°, hurries it through the top.
	/// </summary>
	private void Update_PowerBar()
	{
		if (rouletteState == eRouletteState.Ready)
		{
			if (10f > powerGauge)
			{
				// The move sound plays once per cycle, just after the phase wraps below 10. Moving
				// back to 10° or above re-arms it.
				if (!powerGaugeSound)
				{
					AudioManager.Instance.PlaySFX(base.gameObject, "etc/ui_sfx_powergage_move", false, AudioManager.ePlayType.OVERLAP);
					powerGaugeSound = true;
				}
			}
			else
			{
				powerGaugeSound = false;
			}
			centerCtrl.SetPowerFillAmount(Mathf.Sin(powerGauge * ((float)System.Math.PI / 180f)));
			float num = 0f;
			if (powerGauge > 60f && powerGauge < 120f)
			{
				// For example, at phase 75 the extra step is (30 − 15) × 0.02 = 0.3 degrees this
				// frame.
				num = (30f - System.Math.Abs(powerGauge - 90f)) * 0.02f;
			}
			powerGauge = (powerGauge + num + Time.deltaTime * 100f) % 180f;
		}
	}

	/// <summary>
	/// rotateSlotAccel is set to 0 in PickUpRouletteItem, so spins begin in the slowing branch.
	/// There, the speed is capped at the remaining distance times rotateSlotReduce, so with 100
	/// degrees left the wheel turns at most about 100 degrees per second.
	/// </summary>
	private void Update_RotateSlot()
	{
		if (rouletteState == eRouletteState.Action)
		{
			if (0f < rotateSlotAccel)
			{
				float num = Time.deltaTime * rotateSlotSpeed;
				rotateSlotAccel -= num;
				rotateSlotPower -= num;
				rotateSlotSpeed *= 1.015f;
				if (1500f < rotateSlotSpeed)
				{
					rotateSlotSpeed = 1500f;
				}
				if (0f > rotateSlotPower)
				{
					// Trims the final step by the overshoot, so the total rotation equals exactly
					// the distance set at the start.
					num += rotateSlotPower;
				}
				Vector3 eulerAngles = centerCtrl.ObjRouletteWheel.transform.eulerAngles;
				eulerAngles.z -= num;
				centerCtrl.ObjRouletteWheel.transform.eulerAngles = eulerAngles;
			}
			else if (0f < rotateSlotPower)
			{
				float num2 = Time.deltaTime * rotateSlotSpeed;
				float num3 = rotateSlotPower * rotateSlotReduce;
				if (num3 < rotateSlotSpeed)
				{
					rotateSlotSpeed = num3;
				}
				rotateSlotPower -= num2;
				if (0f > rotateSlotPower)
				{
					num2 += rotateSlotPower;
				}
				Vector3 eulerAngles2 = centerCtrl.ObjRouletteWheel.transform.eulerAngles;
				eulerAngles2.z -= num2;
				centerCtrl.ObjRouletteWheel.transform.eulerAngles = eulerAngles2;
			}
			// Remaining distance under one degree counts as finished. The extra +1 added in
			// PickUpRouletteItem offsets this cutoff.
			if (1f > rotateSlotPower)
			{
				rotateSlotPower = 0f;
			}
			if (0f >= rotateSlotPower)
			{
				InitStateGetReward();
				Vector3 eulerAngles3 = centerCtrl.ObjRouletteWheel.transform.eulerAngles;
				if (NrTSingleton<CUser>.Instance.HashLogWrite)
				{
					NDebug.Log("[RouletteDlg] EndRotate power:{0} accel:{1} start:{2} pickItem:{3} pickLevel:{4} pickNum:{5}", rotateSlotPower, rotateSlotAccel, eulerAngles3, pickKind, pickLevel, pickNum);
				}
			}
		}
	}

	/// <summary>
	/// Picks a random angle inside the slot's 45-degree span, staying clear of its edges. It then
	/// adds a number of full turns set by the gauge and the distance back to that angle.
	/// </summary>
	private void PickUpRouletteItem(int slotNum, int itemKind, int itemLevel, int itemNum)
	{
		pickKind = itemKind;
		pickLevel = itemLevel;
		pickNum = itemNum;
		float num = (float)slotNum * 45f + Random.Range(4f, 40f);
		// For example, slot 2 with a random offset of 20 gives a target of 110. With the wheel at
		// 30 the move is 360 − 80 = 280, and a fill of 0.5 gives 2 extra turns: power = 360 + 720
		// + 280 + 1 = 1361. The z angle ends between target − 1 and target, modulo 360.
		float num2 = 360f - (num - centerCtrl.GetRouletteAngle());
		float powerFillAmount = centerCtrl.GetPowerFillAmount();
		int num3 = (int)(powerFillAmount / 0.2f);
		rotateSlotPower = 360f + (float)num3 * 360f + num2 + 1f;
		// The starting speed grows with the gauge, from 200 at fill 0 to 1500 at fill 1; a fill of
		// 0.5 gives 850 degrees per second.
		rotateSlotSpeed = 200f + powerFillAmount * 1300f;
		rotateSlotAccel = 0f;
		rotateSlotReduce = 0.999999f;
		InitStateAction();
		AudioManager.Instance.PlaySFX(base.gameObject, "etc/ui_sfx_roulette_spin", false, AudioManager.ePlayType.OVERLAP);
		Vector3 eulerAngles = centerCtrl.ObjRouletteWheel.transform.eulerAngles;
		if (NrTSingleton<CUser>.Instance.HashLogWrite)
		{
			NDebug.Log("[RouletteDlg] PickUpItem power:{0} accel:{1} start:{2} dist:{3} slot:{4} now:{5} move:{6}", rotateSlotPower, rotateSlotAccel, eulerAngles, num, slotNum, centerCtrl.GetRouletteAngle(), num2);
		}
	}

	/// <summary>
	/// Spins only when the user's reward data and the wheel display agree on the same non-negative
	/// slot for the untaken reward. On any mismatch it returns to Idle without spinning.
	/// </summary>
	public void PickRouletteItem(NrRoulette.eSlotType slotType, int itemKind, int itemLevel, int itemNum)
	{
		CUser.ROULETTE_DATA roulette = NrTSingleton<CUser>.Instance.GetRoulette(slotType);
		int itemSlot = roulette.GetItemSlot(itemKind, itemLevel, itemNum, 0);
		int itemSlot2 = centerCtrl.GetItemSlot(itemKind, itemLevel, itemNum, false);
		if (itemSlot >= 0 && itemSlot == itemSlot2)
		{
			PickUpRouletteItem(itemSlot2, itemKind, itemLevel, itemNum);
			firstSpinFlag = true;
		}
		else
		{
			InitStateIdle();
			if (NrTSingleton<CUser>.Instance.HashLogWrite)
			{
				NDebug.LogError("[RouletteDlg] 룰렛 아이템 획득 실패 type:{0} itemKind:{1} itemLevel:{2} itemNum:{3} userslot:{4} wheelSlot:{5}", slotType, itemKind, itemLevel, itemNum, itemSlot, itemSlot2);
			}
		}
	}

	public void MoveMarketTicket(string userData)
	{
		MoveMarket(PVP_BuildSelectDlg.eTabType.TT_ROULETTE);
	}

	/// <summary>
	/// Hides this dialog and opens the market on the given tab. After Open, the market's close
	/// callback is CallBackCloseMarket, which brings this dialog back.
	/// </summary>
	public void MoveMarket(PVP_BuildSelectDlg.eTabType tapType)
	{
		PVP_BuildSelectDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_BuildSelectDlg>(string.Empty, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			Hide();
			uIForm.callBackCloseEvent = callBackCloseEvent;
			uIForm.SetDefaultTap(tapType);
			uIForm.Open();
			uIForm.callBackCloseEvent = CallBackCloseMarket;
		}
	}

	/// <summary>
	/// Drag turns the wheel only in Idle and Ready. Any other state clears the drag sample, the
	/// momentum and the drag mode, so a spin starts free of leftover drag.
	/// </summary>
	private void Update_RouletteDrag()
	{
		if (rouletteState == eRouletteState.Idle || rouletteState == eRouletteState.Ready)
		{
			if (rouletteDragMode)
			{
				Vector3 lastWorldPosition = UICamera.lastWorldPosition;
				// The pointer's x,y is stored as x,0,y before being compared with the previous
				// sample and with wheelCenter.
				lastWorldPosition.z = lastWorldPosition.y;
				lastWorldPosition.y = 0f;
				if (beforeDragPos != Vector3.one)
				{
					float num = Vector3.Distance(beforeDragPos, lastWorldPosition);
					// A positive turn direction from the previous sample to the current one around
					// the centre adds 30 times the moved distance to the momentum, and any other
					// result subtracts it.
					double num2 = NkArithmeticF.CCW(beforeDragPos, lastWorldPosition, wheelCenter);
					if (0.0 < num2)
					{
						dampPower += num * 30f;
					}
					else
					{
						dampPower -= num * 30f;
					}
				}
				beforeDragPos = lastWorldPosition;
			}
			if (Mathf.Abs(dampPower) > 0.01f)
			{
				// Each frame turns the wheel by momentum × dt × 15 and takes 7% of that step off
				// the momentum. For example, momentum 100 at dt 0.02 turns the wheel 30 degrees
				// and leaves 97.9. Momentum within 0.01 of zero snaps to 0.
				float num3 = dampPower * Time.deltaTime * 15f;
				dampPower -= num3 * 0.07f;
				centerCtrl.ObjRouletteWheel.transform.Rotate(Vector3.forward, num3);
			}
			else if (dampPower != 0f)
			{
				dampPower = 0f;
			}
		}
		else
		{
			beforeDragPos = Vector3.one;
			dampPower = 0f;
			rouletteDragMode = false;
		}
	}
}
