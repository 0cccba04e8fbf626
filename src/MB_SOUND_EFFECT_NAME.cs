/// <summary>
/// Effect clips played by name (ToString) through MBSoundManager.PlayOneEffect.
/// </summary>
public enum MB_SOUND_EFFECT_NAME
{
    selcet_link,
    selcet_bestland,
    selcet_festibalcity,
}
