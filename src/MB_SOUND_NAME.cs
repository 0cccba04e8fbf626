/// <summary>
/// Sound clips played by name (ToString) through MBSoundManager.PlayOneShot.
/// </summary>
public enum MB_SOUND_NAME
{
    temp_start,
    make_building,
    gameendprize_bad,
}
