/*
 * Holds the version string and build number as compile-time constants.
 */
namespace JalneRen
{
    public class Version
    {
        public const string versionNr = "1.9";
        public const int buildNr = 35;

        public Version()
        {
        }
    }
}
