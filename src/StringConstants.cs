// The program's string table. Its text is kept encoded in the program's build and is not part of
// this source, so every look-up here answers an empty string: code that needs one of these
// strings fails at that point.
internal static class StringConstants
{
    internal static class Table
    {
        internal static object Get(int id)
        {
            return "";
        }
    }
}
