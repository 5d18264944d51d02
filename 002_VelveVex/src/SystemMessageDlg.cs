/*
 * Shows queued system messages one at a time in a two-line banner with an optional icon.
 * SetMessage restarts a matching message that is already on screen, drops one that matches a
 * queued entry, and otherwise queues it. Each frame, Update cuts the current message as soon as
 * another is waiting, waits 0.2 s, then dequeues the next. action_message fades the text in over
 * 400 ms, holds it until its viewing time and fades it out over 1000 ms. Colours come from the
 * message type, and each sfx name is throttled.
 */
using System;
using static GameDef;
using UnityEngine;
using System.Collections.Generic;

public class SystemMessageDlg : UIForm
{
	/// <summary>
	/// One queued banner. Times are in milliseconds, and the sub text, icon and atlas may be empty
	/// strings.
	/// </summary>
	public class MessageData
	{
		public string message;
		public string message_sub;
		public eSYSTEM_MESSAGE_TYPE messageType;
		public long time_viewing;
		public string sfx;

		public string icon;
		public string icon_atlas;
	}

	/// <summary>
	/// Milliseconds: tick_view is the viewing time used when a caller passes 0; the two fade values
	/// are the fade-in and fade-out lengths.
	/// </summary>
	private static long tick_view = 2000L;
	private static float tick_fade_in = 400f;
	private static float tick_fade_out = 1000f;

	private Transform m_transSystemMessage;
	private UILabel m_lbSystemMessage;
	private UISprite m_sprNonAlpha;
	private UISprite m_sprAlpha;

	private Transform m_transSystemMessage2;
	private UILabel m_lbSystemMessage2;
	private UISprite m_sprNonAlpha2;
	private UISprite m_sprAlpha2;

	private Transform m_transIcon;
	private UISprite m_sprIcon;

	/// <summary>
	/// Time.time in seconds before which the next queued message may start. It starts at 0, so the
	/// first queued message shows on the next Update.
	/// </summary>
	private float m_updateNextMessageTime;

	/// <summary>
	/// For each sfx name, the Time.time after which that sound may play again.
	/// </summary>
	private Dictionary<string, float> lastSfxTime = new Dictionary<string, float>();
	private Queue<MessageData> m_messages = new Queue<MessageData>();

	private MessageData m_workingMessage;
	/// <summary>
	/// Start of the current message in PublicMethod.time_inms milliseconds; both fades are measured
	/// from it.
	/// </summary>
	private long m_workingMessageTime;

	Color color_BackGround = Color.white;
	Color color_BackGround_Sub = Color.white;
	Color color_text = Color.white;
	Color color_text_sub = Color.white;
	Color color_OutLine = Color.white;
	Color color_OUtLine_Sub = Color.white;

	public override void BindUIControls()
	{
		this.m_transSystemMessage = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_SystemMessage1");
		UIForm.BindControl(UIObject.transform, ref this.m_lbSystemMessage, "Label_SystemMessage1");
		UIForm.BindControl(this.m_lbSystemMessage.transform, ref this.m_sprNonAlpha, "Sprite1_1");
		UIForm.BindControl(this.m_lbSystemMessage.transform, ref this.m_sprAlpha, "Sprite1_2");
		this.m_transIcon = NkUtil.GetChildNoRecursive(this.m_lbSystemMessage.transform, "Sprite_InfoIcon");
		UIForm.BindControl(this.m_lbSystemMessage.transform, ref this.m_sprIcon, "Sprite_InfoIcon");

		this.m_transSystemMessage2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_SystemMessage2");
		UIForm.BindControl(UIObject.transform, ref this.m_lbSystemMessage2, "Label_SystemMessage2");
		UIForm.BindControl(this.m_lbSystemMessage2.transform, ref this.m_sprNonAlpha2, "Sprite1_1");
		UIForm.BindControl(this.m_lbSystemMessage2.transform, ref this.m_sprAlpha2, "Sprite1_2");
	}

	/// <summary>
	/// Hides both lines and sets their alpha to 0, so nothing shows until a message is dequeued.
	/// </summary>
	public override void SetControl()
	{
		base.SetControl();

		this.m_transSystemMessage.gameObject.SetActive(false);
		this.m_lbSystemMessage.text = string.Empty;
		this.m_lbSystemMessage.color = new Color(0f, 0f, 0f, 0f);

		this.m_transSystemMessage2.gameObject.SetActive(false);
		this.m_lbSystemMessage2.text = string.Empty;
		this.m_lbSystemMessage2.color = new Color(0f, 0f, 0f, 0f);
	}

	/// <summary>
	/// Matches on text, sub text, icon and atlas only. Type, viewing time and sfx are not compared,
	/// so a message that differs only in those counts as a duplicate.
	/// </summary>
	private bool check_message_duplicated(string msg, string sub_msg, string icon, string icon_atlas)
	{
		foreach (var m in m_messages)
		{
			if (
				m.message == msg
				&&
				m.message_sub == sub_msg
				&&
				m.icon == icon
				&&
				m.icon_atlas == icon_atlas
				)
				return true;
		}

		return false;
	}

	/// <summary>
	/// On a match, the shown message is set up again through setMessage. That resets its start
	/// time, so its fade-in and hold restart, and its sound replays if the throttle allows.
	/// </summary>
	private bool check_refresh_workingMessage(string msg, string sub_msg, string icon, string icon_atlas)
	{
		if (null == m_workingMessage)
			return false;

		if (m_workingMessage.message == msg
				&&
				m_workingMessage.message_sub == sub_msg
				&&
				m_workingMessage.icon == icon
				&&
				m_workingMessage.icon_atlas == icon_atlas
			)
		{
			setMessage();
			return true;
		}

		return false;
	}

	public void SetMessage(string _msg,
	                       eSYSTEM_MESSAGE_TYPE _type,
	                       long _time_viewing,
						   string sfx
	                       )
	{
		// Short form: no sub text and no icon, passed on as empty strings.
		SetMessage(_msg,
			       "",
			       _type,
			       _time_viewing,
			       sfx,
			       "",
			       ""
			);
	}

	public void SetMessage(string _msg,
						   string _sub_msg,
	                       eSYSTEM_MESSAGE_TYPE _type,
	                       long _time_viewing,
						   string sfx,
						   string icon,
						   string icon_atlas
	                       )
	{
		// The on-screen check runs first, so a repeat of the shown message refreshes it instead of
		// waiting in the queue behind it.
		if (check_refresh_workingMessage(_msg, _sub_msg, icon, icon_atlas))
			return;

		if (check_message_duplicated(_msg, _sub_msg, icon, icon_atlas))
			return;

		var messageData = new MessageData();
		messageData.message = _msg;
		messageData.message_sub = _sub_msg;
		messageData.messageType = _type;
		// Zero means the default: 0 becomes 2000 ms, and any other value, negatives included, is
		// kept as given.
		messageData.time_viewing = (_time_viewing == 0) ? tick_view : _time_viewing;
		messageData.sfx = sfx;
		messageData.icon = icon;
		messageData.icon_atlas = icon_atlas;

		m_messages.Enqueue(messageData);
	}

	/// <summary>
	/// Text colours are built with alpha 0 so action_message can raise them during fade-in; the
	/// translucent sprite reuses the background tint at 100/255 alpha. Second-line colours are
	/// written only when there is sub text.
	/// </summary>
	void SystemMessageColorSetting()
	{
		switch (m_workingMessage.messageType)
		{
			case eSYSTEM_MESSAGE_TYPE.UPGRADE:
				color_BackGround = new Color(1f, 0.90588236f, 0.23529412f);
				color_text = new Color(0.99607843f, 1f, 0.95686275f, 0f);
				color_OutLine = new Color(0.4862745f, 0.35686275f, 0.16470589f);

				color_BackGround_Sub = new Color(0.68235296f, 0.5254902f, 0f);
				color_text_sub = new Color(0.99607843f, 1f, 0.95686275f, 0f);
				color_OUtLine_Sub = new Color(0.30980393f, 0.21568628f, 0.078431375f);

				break;

			case eSYSTEM_MESSAGE_TYPE.SKILL:
				color_BackGround = new Color(0.14509805f, 0.6392157f, 0.7372549f);
				color_text = new Color(0.99607843f, 1f, 0.95686275f, 0f);
				color_OutLine = new Color(0.043137256f, 0.34509805f, 0.40392157f);

				color_BackGround_Sub = new Color(0.05882353f, 0.43529412f, 0.59607846f);
				color_text_sub = new Color(0.99607843f, 1f, 0.95686275f, 0f);
				color_OUtLine_Sub = new Color(0.007843138f, 0.20392157f, 0.28627452f);
				break;

			case eSYSTEM_MESSAGE_TYPE.OTHER_CHARACTER:
				color_BackGround = new Color(1,1,1);
				color_text = new Color(0.28627452f,0.28627452f,0.28627452f, 0f);
				color_OutLine = new Color(0.8745098f, 0.8745098f, 0.8745098f);

				color_BackGround_Sub = new Color(1f, 0.99607843f, 0.84705883f);
				color_text_sub = new Color(0.28627452f, 0.28627452f, 0.28627452f, 0f);
				color_OUtLine_Sub = new Color(0.80784315f, 0.80784315f, 0.80784315f);
				break;

			default:
				color_BackGround = new Color(0.59607846f, 0.101960786f, 0.101960786f);
				color_text = new Color(0.99607843f, 1f, 0.95686275f, 0f);
				color_OutLine = new Color(0.64705884f, 0f, 0f);

				color_BackGround_Sub = new Color(0.3882353f, 0.07058824f, 0.07058824f);
				color_text_sub = new Color(0.99607843f, 1f, 0.95686275f, 0f);
				color_OUtLine_Sub = new Color(0.3254902f, 0.039215688f, 0.011764706f);
				break;
		}

		m_sprAlpha.color = new Color(color_BackGround.r, color_BackGround.g, color_BackGround.b, 100f / 255f);
		m_sprNonAlpha.color = color_BackGround;
		m_lbSystemMessage.color = color_text;
		m_lbSystemMessage.effectColor = color_OutLine;

		if (!String.IsNullOrEmpty(m_workingMessage.message_sub))
		{
			m_sprAlpha2.color = new Color(color_BackGround_Sub.r, color_BackGround_Sub.g, color_BackGround_Sub.b, 100f / 255f);
			m_sprNonAlpha2.color = color_BackGround_Sub;
			m_lbSystemMessage2.color = color_text_sub;
			m_lbSystemMessage2.effectColor = color_OUtLine_Sub;
		}
	}

	void action_message()
	{
		if (null == m_workingMessage)
			return;

		// Elapsed ms since setMessage; 200 ms into the fade-in gives alpha 200/400 = 0.5. Between
		// the end of the fade-in and time_viewing neither branch runs, so alpha stays at the last
		// fade-in value.
		long lTick = PublicMethod.time_inms();
		long lfadeIn = lTick - m_workingMessageTime;

		if (lfadeIn < tick_fade_in)
		{
			float fPer = (float)lfadeIn / tick_fade_in;
			var newAlpha = m_lbSystemMessage.color;
			m_lbSystemMessage.color = new Color(newAlpha.r, newAlpha.g, newAlpha.b, fPer);

			if (!String.IsNullOrEmpty(m_workingMessage.message_sub))
				m_lbSystemMessage2.color = new Color(newAlpha.r, newAlpha.g, newAlpha.b, fPer);
		}

		if (lfadeIn >= m_workingMessage.time_viewing)
		{
			// Fade-out example: with time_viewing 2000 and 2500 ms elapsed, alpha is 1 - 500/1000
			// = 0.5. At 3000 ms it reaches 0 and the message is cleared.
			float fAlpha = 1 - (float)(lfadeIn - m_workingMessage.time_viewing) / tick_fade_out;
			var newAlpha = m_lbSystemMessage.color;
			m_lbSystemMessage.color = new Color(newAlpha.r, newAlpha.g, newAlpha.b, fAlpha);

			if (!String.IsNullOrEmpty(m_workingMessage.message_sub))
				m_lbSystemMessage2.color = new Color(newAlpha.r, newAlpha.g, newAlpha.b, fAlpha);

			if (fAlpha <= 0)
				clearMessage();
		}
	}

	void setMessage()
	{
		m_workingMessageTime = PublicMethod.time_inms();

		m_lbSystemMessage.text = m_workingMessage.message;
		m_lbSystemMessage2.text = m_workingMessage.message_sub;

		if (!String.IsNullOrEmpty(m_workingMessage.icon))
		{
			// The atlas is loaded by the icon_atlas name whenever icon is set, but setNewMessage
			// shows the icon only if icon_atlas is non-empty.
			m_sprIcon.atlas = TsLoaderManager.Instance.Load_Object(m_workingMessage.icon_atlas, TsLoadRequest.LoadType.None).GetComponent<UIAtlas>();
			m_sprIcon.spriteName = m_workingMessage.icon;
		}

		SystemMessageColorSetting();


		if (!String.IsNullOrEmpty(m_workingMessage.sfx))
		{
			bool bPlay = true;

			// Throttle: the next allowed time is now plus the viewing seconds minus one. With 2000
			// ms that is a 2 s gap, so the same sfx may play again after 1 s.
			float timeGab = (float)m_workingMessage.time_viewing / 1000f;
			if (lastSfxTime.ContainsKey(m_workingMessage.sfx))
			{
				if (lastSfxTime[m_workingMessage.sfx] < Time.time)
					lastSfxTime[m_workingMessage.sfx] = Time.time + timeGab - 1f;
				else
					bPlay = false;
			}
			else
				lastSfxTime.Add(m_workingMessage.sfx, Time.time + timeGab - 1f);

			if (bPlay)
				AudioManager.Instance.PlayUI(UIObject, m_workingMessage.sfx, AudioManager.ePlayType.OVERLAP);
		}
	}

	void setNewMessage()
	{
		// Needs a non-empty queue; Update calls this only after checking Count.
		m_workingMessage = m_messages.Dequeue();
		setMessage();

		m_transSystemMessage.gameObject.SetActive(true);
		m_transSystemMessage2.gameObject.SetActive(!String.IsNullOrEmpty(m_workingMessage.message_sub));
		m_transIcon.gameObject.SetActive(!String.IsNullOrEmpty(m_workingMessage.icon_atlas));
	}

	void clearMessage()
	{
		m_workingMessage = null;

		m_transSystemMessage.gameObject.SetActive(false);
		m_transSystemMessage2.gameObject.SetActive(false);
	}

	public override void Update()
	{
		bool messageRemain = m_messages.Count > 0;
		if (messageRemain)
		{
			// A waiting message replaces the shown one at once, whatever time it has left; the
			// next one starts 0.2 s later.
			if (null != m_workingMessage)
			{
				clearMessage();

				m_updateNextMessageTime = Time.time + 0.2f;
			}
			else if (Time.time >= m_updateNextMessageTime)
			{
				setNewMessage();
			}
		}

		// Runs every frame after any switch, so a newly set message starts animating in the same
		// frame.
		action_message();
	}
}
