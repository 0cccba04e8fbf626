/// <summary>
/// Parameter names of the character Animator: "menu" is a bool, the others are triggers. A clip
/// is named "<model>_<parameter>".
/// </summary>
public class MBCharAniConst
{
	public const string MENU		= "menu";
	public const string START01		= "start01";
	public const string RUN01		= "run01";
	public const string RUNEND		= "runend";
	public const string IDLE02		= "idle02";
	public const string IDLE03		= "idle03";
	public const string SUCCESS01	= "success01";
	public const string SUCCESS02	= "success02";
	public const string FAIL01		= "fail01";
	public const string FAIL02		= "fail02";
}
