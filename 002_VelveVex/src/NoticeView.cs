/// <summary>
/// The notice list and the community (cafe) page of the game's web site, shown in the in-game web
/// view as WebNotice shows its pages.
/// </summary>
public class NoticeView : WebNotice
{
	public const string PAGE_NOTICE_LIST = "notice/list";
	public const string PAGE_CAFE = "cafe";

	public void OnOpenNoticeView()
	{
		OnOpenURL( GetPageURL( PAGE_NOTICE_LIST ) );
	}

	public void OnOpenNaverCafe()
	{
		OnOpenURL( GetPageURL( PAGE_CAFE ) );
	}
}
