
/// <summary>
/// Resource paths and asset bundle names.
/// A prefab path is tried in Resources first; when it is not there, its last folder is the asset
/// bundle and its file name the asset (see MBResMng.LoadRes), so each path below ends in the
/// folder that is also its bundle. The lower-case names are bundle names; "{0}" takes a model or
/// effect name.
/// </summary>
public class MBResConst
{
	// [Prefab] ===========================================================
	public const string UI_PREFAB_PATH				= "Prefabs/UI/";
	public const string UI_POPUP_PATH				= "Prefabs/UI/Popup/";
	public const string UI_COMMON_PATH				= "Prefabs/UI/Common/";
	public const string UI_SCROLL_ELEMENT_PATH		= "Prefabs/UI/ScrollElement/";
	public const string HELP_SCREEN_PATH			= "Prefabs/UI/Help/";
	public const string IN_GAME_PREFAB_PATH			= "Prefabs/InGame/";
	public const string SKILL_OBJ_PATH				= "Prefabs/InGame/Skill/";
	public const string CHARACTER_EFFECT_PATH		= "Prefabs/Effects/CharacterEffect/";
	public const string INGAME_ATLASES_PATH			= "Atlases/InGameAtlas/";
	public const string BACK_IMG_PATH				= "Textures/BackImage/";
	public const string MATERIAL_DICE				= "Materials/Dice/";

	// 번들 전용 프리팹 (Resources에 없고 번들에서만 읽는다)
	public const string BUNDLE_PREFAB_PATH			= "Bundle/Prefabs/";
	public const string BUNDLE_INGAME_PATH			= "Bundle/InGame/";
	public const string BUNDLE_INGAME_PATH_NEW		= "Bundle/InGameNew/";
	public const string BUNDLE_INGAME_CONST_PATH	= "Bundle/InGameConst/";

	// 앱에 같이 들어가는 번들 (callers add "Prefab/UIPopup/<name>")
	public const string LOCAL_ASSET_BUNDLE_PATH		= "LocalAssetBundle/";

	// [Bundle] ===========================================================
	public const string textassets					= "textassets";
	public const string data						= "data";
	public const string sound						= "sound";
	public const string soundBg						= "sound_bg";
	public const string soundEffect					= "sound_effect";
	public const string soundVoice					= "sound_voice";
	public const string sprites_building			= "sprites_building";
	public const string sprites_card				= "sprites_card";
	public const string sprites_player				= "sprites_player_{0}";
	public const string chessman					= "chessman_{0}";
	public const string dice_idle					= "dice_idle";
	public const string dice_throw					= "dice_throw";
	public const string default_dice				= "dice_01";
	public const string effects						= "effects_{0}";
	public const string effects_common				= "effects_common";

	// [Effect] 인게임 메모리풀 이펙트 ===================================
	public const string CONLANDEFFECT				= "effects_ingame/ConLandEffect";
	public const string LIGHTWALL					= "effects_ingame/LightWall";
	public const string RENTAL						= "effects_ingame/Rental";
	public const string RENTAL_COMPETITION			= "effects_ingame/Rental_Competition";
	public const string DOWNPRICE					= "effects_ingame/DownPrice";
	public const string DOWNPRICE_COMPETITION		= "effects_ingame/DownPrice_Competition";
}
