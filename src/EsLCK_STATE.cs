/// <summary>
/// Pages of the friend mission guide selector: not logged in to the SNS, or logged in.
/// </summary>
public enum EsLCK_STATE
{
    LCK_NOT_LOGIN,
    LCK_LOGIN,
}
