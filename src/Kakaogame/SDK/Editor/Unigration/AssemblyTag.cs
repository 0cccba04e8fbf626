namespace Kakaogame.SDK.Editor.Unigration
{
    /// <summary>
    /// Declares no members and carries no state or behavior.
    /// </summary>
    public class AssemblyTag
    {

    }
}
