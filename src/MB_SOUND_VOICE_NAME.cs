/// <summary>
/// Character voice clips played by name (ToString) through MBSoundManager.PlayCharacterVoice.
/// </summary>
public enum MB_SOUND_VOICE_NAME
{
    gamestart,
}
