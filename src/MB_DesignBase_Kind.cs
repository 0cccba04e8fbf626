/// <summary>
/// Ally kind of a land's nation bonus (MBLand.m_nCharAllyNationType): the character's nation raises
/// the passage pay, or an alliance raises what enemies pay.
/// </summary>
public enum MB_DesignBase_Kind
{
    CharacterKing,
    EnemyPaymentUp,
}
