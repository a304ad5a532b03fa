/*
 * Names for the home, news and NWS regions, matching the three Tabs values.
 */
namespace MELLERIX.Constants
{
    public static class Regions
    {
        public const string HomeRegion = "HomeRegion";
        public const string NewsRegion = "NewsRegion";
        public const string NwsRegion = "NwsRegion";
    }
}
