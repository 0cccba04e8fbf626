/// <summary>
/// Sound clip names and the layer / sorting steps the skill management scene uses.
/// </summary>
public class MBRes
{
	public const string Snd_bgm_main_menu				= "BGM_main_menu";
	public const string Snd_touch						= "touch";
	public const string Snd_skill_upgrade_material		= "skill_upgrade_material";
	public const string Snd_skill_compose_ready_go		= "skill_compose_ready_go";

	/// <summary>
	/// UI_BLOCK_UP_n is n: the depth step of a loaded guide, the layer a guide is moved to (10) and
	/// the sorting order that puts a popup above it (12).
	/// </summary>
	public class Layer
	{
		public const int UI_BLOCK_UP_1		= 1;
		public const int UI_BLOCK_UP_10		= 10;
		public const int UI_BLOCK_UP_12		= 12;
	}
}
