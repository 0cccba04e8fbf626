// Stands in for SimpleJSON (the small single-file JSON library the game reads its data,
// HTTP answers and local records with), plus the project's own addition GetDictinary.
// Written from the game's calls: parse JSON text into nodes, read them by key or index,
// convert values, and write a node back out as JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    public abstract class JSONNode : IEnumerable
    {
        // A key that is not there (or a JSON null) reads as this node: it equals null,
        // converts to a null string and to 0, and gives null for AsArray/AsObject.
        internal static readonly JSONNode None = new JSONNone();

        /// <summary>
        /// Both indexers only read here, and a missing key gives the shared None node. SimpleJSON's
        /// indexers also set, and for a missing key it returns a placeholder node that becomes a
        /// real member once it is assigned.
        /// </summary>
        public virtual JSONNode this[string aKey]
        {
            get { return None; }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return None; }
        }

        public virtual string Value
        {
            get { return string.Empty; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        // foreach over an array gives its elements.
        public virtual IEnumerator GetEnumerator()
        {
            yield break;
        }

        /// <summary>
        /// Text with a fraction, such as 2.7, falls back to the double parse here and gives 2.
        /// SimpleJSON's AsInt tries only int.TryParse, so it gives 0.
        /// </summary>
        public virtual int AsInt
        {
            get
            {
                string v = Value;
                int i;
                if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                    return i;
                double d;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (int)d;
                return 0;
            }
        }

        public virtual long AsLong
        {
            get
            {
                string v = Value;
                long l;
                if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                    return l;
                double d;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return (long)d;
                return 0;
            }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public virtual double AsDouble
        {
            get
            {
                double d;
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d;
                return 0.0;
            }
        }

        /// <summary>
        /// Numeric text counts here, so 0 gives false. SimpleJSON's only fallback after
        /// bool.TryParse is that any non-empty text is true.
        /// </summary>
        public virtual bool AsBool
        {
            get
            {
                string v = Value;
                bool b;
                if (bool.TryParse(v, out b))
                    return b;
                double d;
                if (double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                    return d != 0.0;
                return !string.IsNullOrEmpty(v);
            }
        }

        public virtual JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public virtual JSONClass AsObject
        {
            get { return this as JSONClass; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            Write(sb);
            return sb.ToString();
        }

        internal abstract void Write(StringBuilder sb);

        internal bool IsNone
        {
            get { return this is JSONNone; }
        }

        public static implicit operator string(JSONNode d)
        {
            return (d == null || d.IsNone) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.IsNone;
            bool bNull = ReferenceEquals(b, null) || (b is JSONNode && ((JSONNode)b).IsNone);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        // Parses JSON text (names and plain words may go without quotes). Empty text, and text
        // that is not JSON, give null.
        public static JSONNode Parse(string aJSON)
        {
            if (aJSON == null)
                return null;
            Parser p = new Parser(aJSON);
            try
            {
                p.SkipSpace();
                if (p.AtEnd)
                    return null;
                JSONNode node = p.ReadValue();
                p.SkipSpace();
                return p.AtEnd ? node : null;
            }
            catch (FormatException)
            {
                // Malformed text gives null here, where SimpleJSON's parser throws an exception.
                return null;
            }
        }

        private sealed class Parser
        {
            private readonly string m_text;
            public int Pos;

            public Parser(string s)
            {
                m_text = s;
                // A leading byte order mark is not part of the text.
                if (s.Length > 0 && s[0] == '\uFEFF')
                    Pos = 1;
            }

            public bool AtEnd
            {
                get { return Pos >= m_text.Length; }
            }

            public void SkipSpace()
            {
                while (Pos < m_text.Length && char.IsWhiteSpace(m_text[Pos]))
                    Pos++;
            }

            private char Next()
            {
                if (Pos >= m_text.Length)
                    throw new FormatException("JSON: unexpected end of text");
                return m_text[Pos++];
            }

            private void Expect(char c)
            {
                SkipSpace();
                if (Next() != c)
                    throw new FormatException("JSON: '" + c + "' expected at " + (Pos - 1));
            }

            public JSONNode ReadValue()
            {
                SkipSpace();
                if (AtEnd)
                    throw new FormatException("JSON: value expected at " + Pos);
                char c = m_text[Pos];
                if (c == '{')
                    return ReadObject();
                if (c == '[')
                    return ReadArray();
                if (c == '"' || c == '\'')
                    return new JSONData(ReadString(), true);
                return ReadLiteral();
            }

            private JSONClass ReadObject()
            {
                JSONClass obj = new JSONClass();
                Expect('{');
                SkipSpace();
                if (!AtEnd && m_text[Pos] == '}')
                {
                    Pos++;
                    return obj;
                }
                while (true)
                {
                    SkipSpace();
                    string key;
                    if (!AtEnd && (m_text[Pos] == '"' || m_text[Pos] == '\''))
                        key = ReadString();
                    else
                        key = ReadBareWord();
                    Expect(':');
                    obj.Add(key, ReadValue());
                    SkipSpace();
                    char c = Next();
                    if (c == '}')
                        return obj;
                    if (c != ',')
                        throw new FormatException("JSON: ',' or '}' expected at " + (Pos - 1));
                }
            }

            private JSONArray ReadArray()
            {
                JSONArray arr = new JSONArray();
                Expect('[');
                SkipSpace();
                if (!AtEnd && m_text[Pos] == ']')
                {
                    Pos++;
                    return arr;
                }
                while (true)
                {
                    arr.Add(ReadValue());
                    SkipSpace();
                    char c = Next();
                    if (c == ']')
                        return arr;
                    if (c != ',')
                        throw new FormatException("JSON: ',' or ']' expected at " + (Pos - 1));
                }
            }

            private string ReadString()
            {
                char quote = Next();
                StringBuilder sb = new StringBuilder();
                while (true)
                {
                    char c = Next();
                    if (c == quote)
                        return sb.ToString();
                    if (c != '\\')
                    {
                        sb.Append(c);
                        continue;
                    }
                    char e = Next();
                    switch (e)
                    {
                        case 'n': sb.Append('\n'); break;
                        case 'r': sb.Append('\r'); break;
                        case 't': sb.Append('\t'); break;
                        case 'b': sb.Append('\b'); break;
                        case 'f': sb.Append('\f'); break;
                        case 'u':
                            if (Pos + 4 > m_text.Length)
                                throw new FormatException("JSON: bad \\u escape at " + Pos);
                            sb.Append((char)int.Parse(m_text.Substring(Pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                            Pos += 4;
                            break;
                        default: sb.Append(e); break;
                    }
                }
            }

            private string ReadBareWord()
            {
                int start = Pos;
                while (Pos < m_text.Length && ",:]}".IndexOf(m_text[Pos]) < 0 && !char.IsWhiteSpace(m_text[Pos]))
                    Pos++;
                if (Pos == start)
                    throw new FormatException("JSON: value expected at " + Pos);
                return m_text.Substring(start, Pos - start);
            }

            private JSONNode ReadLiteral()
            {
                string word = ReadBareWord();
                // A bare null becomes the None node here, so it compares equal to null. SimpleJSON
                // keeps an unquoted word as a plain value holding that text.
                if (word == "null")
                    return new JSONNone();
                return new JSONData(word, false);
            }
        }
    }

    // A plain value: a string, number or true/false.
    public class JSONData : JSONNode
    {
        private string m_Data;
        // Strings are written back quoted; numbers and true/false are written bare.
        private bool m_bQuoted;

        internal JSONData(string aData, bool quoted)
        {
            m_Data = aData;
            m_bQuoted = quoted;
        }

        public override string Value
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Numbers and true/false are written bare here, while SimpleJSON's ToString puts every
        /// plain value in quotes.
        /// </summary>
        internal override void Write(StringBuilder sb)
        {
            if (m_bQuoted)
                WriteString(sb, m_Data ?? string.Empty);
            else
                sb.Append(m_Data);
        }
    }

    // A JSON object: named members, kept in the order they came.
    public class JSONClass : JSONNode
    {
        private readonly Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
        private readonly List<string> m_Keys = new List<string>();

        public override JSONNode this[string aKey]
        {
            get
            {
                JSONNode n;
                if (aKey != null && m_Dict.TryGetValue(aKey, out n))
                    return n;
                return None;
            }
        }

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_Keys.Count)
                    return None;
                return m_Dict[m_Keys[aIndex]];
            }
        }

        public override int Count
        {
            get { return m_Keys.Count; }
        }

        // A repeated key keeps its first place and takes the last value.
        internal void Add(string aKey, JSONNode aItem)
        {
            if (!m_Dict.ContainsKey(aKey))
                m_Keys.Add(aKey);
            m_Dict[aKey] = aItem;
        }

        // The project's addition: the members as a dictionary keyed by name.
        public Dictionary<string, JSONNode> GetDictinary()
        {
            Dictionary<string, JSONNode> d = new Dictionary<string, JSONNode>();
            foreach (string k in m_Keys)
                d.Add(k, m_Dict[k]);
            return d;
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            for (int i = 0; i < m_Keys.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                WriteString(sb, m_Keys[i]);
                sb.Append(':');
                m_Dict[m_Keys[i]].Write(sb);
            }
            sb.Append('}');
        }
    }

    // A JSON array.
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List = new List<JSONNode>();

        public override JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex < 0 || aIndex >= m_List.Count)
                    return None;
                return m_List[aIndex];
            }
        }

        public override int Count
        {
            get { return m_List.Count; }
        }

        internal void Add(JSONNode aItem)
        {
            m_List.Add(aItem);
        }

        public override IEnumerator GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('[');
            for (int i = 0; i < m_List.Count; i++)
            {
                if (i > 0)
                    sb.Append(',');
                m_List[i].Write(sb);
            }
            sb.Append(']');
        }
    }

    // A member that is not there, or a JSON null.
    internal sealed class JSONNone : JSONNode
    {
        internal override void Write(StringBuilder sb)
        {
            sb.Append("null");
        }
    }
}
