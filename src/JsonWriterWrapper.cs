/*
 * Wraps one LitJson JsonWriter so that request code can build JSON text call by call. Callers open
 * and close objects and arrays themselves, pass values through the typed Write overloads, and
 * ToString returns the text written so far. Callers must keep JSON order themselves. CallFunc does
 * this by opening the outer object, then the params object, and then closing both.
 */
using LitJson;

/// <summary>
/// Builds JSON text through LitJson's JsonWriter. WritePair writes a property name and its value
/// in one call.
/// </summary>
public class JsonWriterWrapper
{
    /// <summary>
    /// Every call appends to this one writer, so an instance builds a single document.
    /// </summary>
    private JsonWriter m_writer = new JsonWriter();

    public void WriteObjectStart() { m_writer.WriteObjectStart(); }
    public void WriteObjectEnd() { m_writer.WriteObjectEnd(); }
    public void WriteArrayStart() { m_writer.WriteArrayStart(); }
    public void WriteArrayEnd() { m_writer.WriteArrayEnd(); }
    public void WritePropertyName(string name) { m_writer.WritePropertyName(name); }

    public void Write(bool value) { m_writer.Write(value); }
    public void Write(decimal value) { m_writer.Write(value); }
    public void Write(double value) { m_writer.Write(value); }
    public void Write(float value) { m_writer.Write(value); }
    public void Write(int value) { m_writer.Write(value); }
    public void Write(long value) { m_writer.Write(value); }
    public void Write(string value) { m_writer.Write(value); }
    public void Write(ulong value) { m_writer.Write(value); }

    /// <summary>
    /// The name is written directly before its value, so WritePair("step", 3) adds "step":3 to the
    /// open object.
    /// </summary>
    public void WritePair(string name, bool value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, decimal value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, double value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, float value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, int value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, long value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, string value) { m_writer.WritePropertyName(name); m_writer.Write(value); }
    public void WritePair(string name, ulong value) { m_writer.WritePropertyName(name); m_writer.Write(value); }

    /// <summary>
    /// Read this after the last closing call; CallFunc turns this text into the bytes it posts.
    /// </summary>
    public override string ToString()
    {
        return m_writer.ToString();
    }
}
