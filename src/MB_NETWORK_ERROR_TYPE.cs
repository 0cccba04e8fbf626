/// <summary>
/// Server refusals of a character sale, numbered as the nation skill sale codes
/// SaleNationSkillPopup checks (1023 not owned, 1037 not sellable, 1052 in use, 1054 gold cap).
/// </summary>
public enum MB_NETWORK_ERROR_TYPE
{
    USER_NOT_HAVE_CHARACTER = 1023,
    CANNOT_SELL = 1037,
    USING_CHARACTER = 1052,
    LOCKED_CHARACTER = 1053,
    MAX_GOLD = 1054,
}
