/// <summary>
/// Layouts of the basic popups' description text: StateText_DownPos_Size_34 is the text set lower
/// in the popup at font size 34, passed as the fontSize of PushPopupBasic1BtnOk.
/// </summary>
public class MBUIPopupBasic
{
	public const int StateText_DownPos_Size_34 = 34;
}
