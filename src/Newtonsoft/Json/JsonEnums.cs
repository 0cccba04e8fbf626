/*
 * Defines the option enums and interfaces for JSON and BSON reading, writing and XML conversion.
 * In the flag enums, combined members equal the bitwise OR of their parts.
 */
namespace Newtonsoft.Json
{
    public enum ConstructorHandling
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1,
    }

    [System.Flags]
    public enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        /// <summary>
        /// IgnoreAndPopulate is Ignore | Populate (1 | 2).
        /// </summary>
        IgnoreAndPopulate = 3,
    }

    public enum Formatting
    {
        None = 0,
        Indented = 1,
    }

    public interface IJsonLineInfo
    {
        bool HasLineInfo();
        int LineNumber { get; }
        int LinePosition { get; }
    }

    public enum JsonToken
    {
        None = 0,
        StartObject = 1,
        StartArray = 2,
        StartConstructor = 3,
        PropertyName = 4,
        Comment = 5,
        Raw = 6,
        Integer = 7,
        Float = 8,
        String = 9,
        Boolean = 10,
        Null = 11,
        Undefined = 12,
        EndObject = 13,
        EndArray = 14,
        EndConstructor = 15,
        Date = 16,
        Bytes = 17,
    }

    public enum MemberSerialization
    {
        OptOut = 0,
        OptIn = 1,
    }

    public enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1,
    }

    public enum NullValueHandling
    {
        Include = 0,
        Ignore = 1,
    }

    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2,
    }

    [System.Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        /// <summary>
        /// All is Objects | Arrays (1 | 2).
        /// </summary>
        All = 3,
    }

    public enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2,
    }

    public enum Required
    {
        Default = 0,
        AllowNull = 1,
        Always = 2,
    }

    [System.Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        Auto = 4,
        /// <summary>
        /// All is Objects | Arrays (3) and leaves out Auto (4), so All.HasFlag(Auto) is false.
        /// </summary>
        All = 3,
    }

    public enum WriteState
    {
        Error = 0,
        Closed = 1,
        Object = 2,
        Array = 3,
        Constructor = 4,
        Property = 5,
        Start = 6,
    }
}

namespace Newtonsoft.Json.Bson
{
    internal enum BsonBinaryType : byte
    {
        Binary = 0,
        Function = 1,
        [System.Obsolete("This type has been deprecated in the BSON specification. Use Binary instead.")]
        Data = 2,
        Uuid = 3,
        /// <summary>
        /// Value 4 has no member, so Md5 follows Uuid at 5.
        /// </summary>
        Md5 = 5,
        UserDefined = 128,
    }

    /// <summary>
    /// Backed by sbyte, so MinKey (-1) and MaxKey (127) sit at the ends of its range. Reinterpreted
    /// as an unsigned byte, MinKey becomes 255.
    /// </summary>
    internal enum BsonType : sbyte
    {
        Number = 1,
        String = 2,
        Object = 3,
        Array = 4,
        Binary = 5,
        Undefined = 6,
        Oid = 7,
        Boolean = 8,
        Date = 9,
        Null = 10,
        Regex = 11,
        Reference = 12,
        Code = 13,
        Symbol = 14,
        CodeWScope = 15,
        Integer = 16,
        TimeStamp = 17,
        Long = 18,
        MinKey = -1,
        MaxKey = 127,
    }
}

namespace Newtonsoft.Json.Converters
{
    internal interface IXmlDeclaration : IXmlNode
    {
        /// <summary>
        /// Version is read-only, while Encoding and Standalone can be reassigned.
        /// </summary>
        string Version { get; }
        string Encoding { get; set; }
        string Standalone { get; set; }
    }
}
