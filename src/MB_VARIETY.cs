/// <summary>
/// Character varieties (MBCharacterData.m_nVariety) with their own animations.
/// </summary>
public enum MB_VARIETY
{
    MISTERRED,
}
