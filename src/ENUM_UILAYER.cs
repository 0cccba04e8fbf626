namespace SampleClassLibrary
{
    /// <summary>
    /// Layer the in-game UI prefabs are loaded on (the 1 the other in-game UI loads pass).
    /// </summary>
    public enum ENUM_UILAYER
    {
        Value = 1,
    }
}
