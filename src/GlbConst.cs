/// <summary>
/// Groups string constants in two static classes; neither holds any logic.
/// </summary>
public static class GlbConst
{
    public const string VComma = ",";
    public const string VCloseParen = ")";
    public const string VAnd = " and ";
}

/// <summary>
/// The values run below the names' numbers: Ustf5 holds "F3" and each UsfN holds F followed by N
/// minus one.
/// </summary>
public static class Tus
{
    public const string Ustf5 = "F3";
    public const string Usf5 = "F4";
    public const string Usf6 = "F5";
    public const string Usf7 = "F6";
    public const string Usf8 = "F7";
    public const string Usf9 = "F8";
    public const string Usf10 = "F9";
}
