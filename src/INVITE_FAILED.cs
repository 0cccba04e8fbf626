namespace GameData
{
	/// <summary>
	/// Reasons an invite failed, as RecvInviteFailedNotify shows them (0 to 4).
	/// </summary>
	public enum INVITE_FAILED
	{
		NULL_USER = 0,
	}
}
