/*
 * Extension methods that shorten long and int counts for display by dividing by the largest power
 * of 1000 the value exceeds and adding that power's letter suffix.
 */
using System.Globalization;

public static class StringExtensions
{
    private static readonly long[] units = { 1000L, 1000000L, 1000000000L, 1000000000000L, 1000000000000000L, 1000000000000000000L };
    private static readonly string[] suffixes = { "k", "m", "b", "t", "q", "Q" };

    // Short form with one decimal above each power of 1000: 1000 stays "1000", 1500 gives
    // "1.5k", 2500000 gives "2.5m".
    public static string ToSimpleK(this long value)
    {
        // Scanning from the largest unit down picks the biggest one that is exceeded, and the 1999
        // case rounds to "2.0k". Negative values exceed none and print in full.
        for (int i = units.Length - 1; i >= 0; i--)
        {
            if (value > units[i])
            {
                return ((decimal)value / units[i]).ToString("0.0", CultureInfo.InvariantCulture) + suffixes[i];
            }
        }
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static string ToSimpleK(this int value)
    {
        return ((long)value).ToSimpleK();
    }
}
