/// <summary>
/// Adds nothing; it behaves exactly like UIInput.
/// </summary>
public class UIInputSaved : UIInput
{
}
