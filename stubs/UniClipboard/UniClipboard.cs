// Stands in for the UniClipboard plugin (the device clipboard). It keeps the text it is given.
public static class UniClipboard
{
    private static string s_text = string.Empty;

    public static void SetText(string text)
    {
        s_text = text;
    }

    public static string GetText()
    {
        return s_text;
    }
}
