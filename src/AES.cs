
namespace AESENC
{
	/// <summary>
	/// AES helper that the title and main menu scenes keep an instance of.
	/// </summary>
	public class AES
	{
	}
}
