/// <summary>
/// Tabs of the friends popup (PopUpInviteFriends): invite friends, and friend requests with
/// search.
/// </summary>
public class FMPopupSupportFriends
{
	public enum eTYPE
	{
		SEND = 0,
		REQUEST = 1,
	}
}
