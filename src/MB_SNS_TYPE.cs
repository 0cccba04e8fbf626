/// <summary>
/// SNS account type sent as sns_type; NONE is a player without an SNS account.
/// </summary>
public enum MB_SNS_TYPE
{
    NONE = 0,
}
