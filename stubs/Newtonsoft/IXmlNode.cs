// Stands in for Json.NET's IXmlNode (Newtonsoft.Json.Converters), the one name the copy of
// Json.NET's enums in src/Newtonsoft/Json/JsonEnums.cs refers to and does not hold. Nothing
// in the game uses it.
namespace Newtonsoft.Json.Converters
{
    public interface IXmlNode
    {
    }
}
