// Stand-in for the UniPasteBoard clipboard plug-in (not the plug-in): the clipboard is a string kept in memory.
public static class UniPasteBoard
{
    static string clipboard = "";

    public static void SetClipBoardString(string text) { clipboard = text; }

    public static string GetClipBoardString() { return clipboard; }
}
