
/// <summary>
/// Network response that adds one character info record, m_infoCard, to what NetResponse carries.
/// </summary>
public class MBCharacterInfoNetworkResult : NetResponse
{
	#region serialized
	#endregion
	
	#region get/set
	#endregion
	
	#region default variable
	public MBInfoCharacterData m_infoCard;
	#endregion
	
	#region function (public, ...)
	#endregion
	
	#region function (private, ...)
	#endregion
	
	#region callback
	#endregion
}
