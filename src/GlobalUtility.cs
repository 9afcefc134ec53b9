using System.Globalization;

public static class GlobalUtility
{
    static readonly NumberFormatInfo chipFormat = new NumberFormatInfo { NumberGroupSeparator = ".", NumberGroupSizes = new[] { 3 } };

    /// <summary>
    /// Chips with '.' between thousands: 1500000 gives "1.500.000", -1000 gives "-1.000".
    /// </summary>
    public static string ChipFormatConverter(this long chip)
    {
        return chip.ToString("#,0", chipFormat);
    }

    public static string ChipFormatConverter(this int chip)
    {
        return ((long)chip).ChipFormatConverter();
    }

    /// <summary>
    /// Turns the server's line breaks ("<br>" or a written "\n") into new lines.
    /// </summary>
    public static string ReplaceSpecialString(string message)
    {
        return message.Replace("<br>", "\n").Replace("\\n", "\n");
    }
}
