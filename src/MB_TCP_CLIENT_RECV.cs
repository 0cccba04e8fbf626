namespace GameData
{
	/// <summary>
	/// Client requests sent under their own message type.
	/// </summary>
	public enum MB_TCP_CLIENT_RECV : byte
	{
		// Carries the same cheat bytes as GAME_CHEAT_REQUEST, under the same message type.
		TCP_MSG_FREESLOTCHEAT_REQ = MB_TCP_MSG_TYPE.GAME_CHEAT_REQUEST,
	}
}
