using System.Collections.Generic;

/// <summary>
/// The story board as its packets bring it: the page of posts (slot i holds the i-th post of the
/// page), the post whose comments are open (its owner info) and those comments by comment ID.
/// </summary>
public class CStoryChat : NrTSingleton<CStoryChat>
{
	/// <summary>
	/// True when the board has posts newer than the ones shown.
	/// </summary>
	public bool IsUpdate = false;

	/// <summary>
	/// The tab the shown page came from (all: 0, friends: 1).
	/// </summary>
	public int TabType = 0;

	public int Page = 0;

	/// <summary>
	/// 1 while the player may still like the open post.
	/// </summary>
	public int CanLike = 0;

	/// <summary>
	/// The ID of the player's latest comment.
	/// </summary>
	public long LatelyCommentID = 0;

	private Dictionary<int, CStoryChatInfo> m_StoryChatInfos = new Dictionary<int, CStoryChatInfo>();
	private Dictionary<long, CStoryComment> m_StoryComments = new Dictionary<long, CStoryComment>();
	private CStoryComment_OwnerInfo m_OwnerInfo = null;

	private CStoryChat()
	{
	}

	/// <summary>
	/// Forgets the page of posts.
	/// </summary>
	public void ClearAll()
	{
		m_StoryChatInfos.Clear();
	}

	public void SetStoryChatInfo(CStoryChatInfo info, int index)
	{
		m_StoryChatInfos[index] = info;
	}

	/// <summary>
	/// The post in the page's slot, or null for an empty slot.
	/// </summary>
	public CStoryChatInfo GetStoryChatInfo(int index)
	{
		CStoryChatInfo info = null;
		m_StoryChatInfos.TryGetValue(index, out info);
		return info;
	}

	/// <summary>
	/// The ID of the page's first post (0 with no page), from which the next request pages on.
	/// </summary>
	public long FirstChatID()
	{
		CStoryChatInfo info = GetStoryChatInfo(0);
		return (info != null) ? info.ChatID : 0;
	}

	/// <summary>
	/// The ID of the page's last post (0 with no page).
	/// </summary>
	public long LastChatID()
	{
		int last = -1;
		foreach (int index in m_StoryChatInfos.Keys)
		{
			if (index > last)
				last = index;
		}
		return (last >= 0) ? m_StoryChatInfos[last].ChatID : 0;
	}

	/// <summary>
	/// The post whose comments the player opens becomes the owner of the comment list.
	/// </summary>
	public void SetStoryCommentOwnerInfo(CStoryChatInfo info)
	{
		m_OwnerInfo = new CStoryComment_OwnerInfo();
		m_OwnerInfo.ChatID = info.ChatID;
		m_OwnerInfo.NickName = info.NickName;
		m_OwnerInfo.ChatMsg = info.ChatMsg;
		m_OwnerInfo.ChatTime = info.ChatTime;
		m_OwnerInfo.LikeCount = info.LikeCount;
		m_OwnerInfo.CommentCount = info.CommentCount;
		m_OwnerInfo.LatelyCommentID = info.LatelyCommentID;
	}

	/// <summary>
	/// The post whose comments are open, or null.
	/// </summary>
	public CStoryComment_OwnerInfo GetStoryCommentOwnerInfo()
	{
		return m_OwnerInfo;
	}

	public void ClearStoryComment()
	{
		m_StoryComments.Clear();
	}

	public void SetStoryCommentInfo(CStoryComment comment, long i64CommentID)
	{
		m_StoryComments[i64CommentID] = comment;
	}

	public Dictionary<long, CStoryComment> GetStoryCommentList()
	{
		return m_StoryComments;
	}

	/// <summary>
	/// The player liked a post: the page's copy of it counts one more like.
	/// </summary>
	public void SetLikeCount(long i64ChatID)
	{
		foreach (CStoryChatInfo info in m_StoryChatInfos.Values)
		{
			if (info.ChatID == i64ChatID)
				++info.LikeCount;
		}
	}

	/// <summary>
	/// The player commented on a post: it counts one more comment, on the page and as the open
	/// post.
	/// </summary>
	public void SetCommentCount(long i64ChatID)
	{
		foreach (CStoryChatInfo info in m_StoryChatInfos.Values)
		{
			if (info.ChatID == i64ChatID)
				++info.CommentCount;
		}

		if (m_OwnerInfo != null && m_OwnerInfo.ChatID == i64ChatID)
			++m_OwnerInfo.CommentCount;
	}
}
