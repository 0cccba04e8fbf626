/*
 * Two values, zero and one, tell base-class from subclass objects.
 */
namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass = 0,
        SubClass = 1,
    }
}
