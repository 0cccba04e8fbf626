namespace GameData
{
	/// <summary>
	/// Error codes in the body of a COMM_ERROR packet; the code is one byte.
	/// </summary>
	public class COMM_ERROR_CODE
	{
		public const byte ERR_TIME_OUT = 1;
		public const byte ERR_FULL_SERVER = 2;
		public const byte ERR_INVITED = 3;
		public const byte ERR_NOT_FIND_USER_MATCHING = 4;
		public const byte ERR_COMPETITION_OVERMATCHED = 5;
		public const byte ERR_SERVER_RESTARTED = 6;
		public const byte ERR_NO_ROOM = 7;
	}
}
