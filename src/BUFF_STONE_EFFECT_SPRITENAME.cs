/// <summary>
/// Effect sprites of a bought skill stone, used by name (ToString): normal and premium packs.
/// </summary>
public enum BUFF_STONE_EFFECT_SPRITENAME
{
    img_skill_01,
    img_skill_02,
}
