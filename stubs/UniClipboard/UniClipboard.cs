// Stand-in for UniClipboard (a device clipboard plugin): an in-memory clipboard.
public class UniClipboard
{
    private static string _text = string.Empty;

    public static void SetText(string str)
    {
        _text = str ?? string.Empty;
    }
}
