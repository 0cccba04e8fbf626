/// <summary>
/// Which emoticon event reward the player has already been credited with (kept in PlayerPrefs
/// as an int).
/// </summary>
public enum WriteEventDoneModule
{
	NONE = 0,
	COMEBACKMSG,		// 칭구 초대 이모티콘
	COMEBACKMSG_V4,
}
