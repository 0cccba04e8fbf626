/// <summary>
/// Network response carrying one card's info and an added point count.
/// </summary>
public class MBCardInfoNetworkResult : NetResponse
{
    public MBInfoCard m_infoCard;
    public int add_point;
}
