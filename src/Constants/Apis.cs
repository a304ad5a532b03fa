/*
 * Composite-format URL templates for the api.weather.gov service; the trailing digits in each name
 * match the placeholder indices the template expects.
 */
namespace MELLERIX.Constants
{
    public static class Apis
    {
        /// <summary>
        /// Takes two arguments: the product type at {0} and the location at {1}.
        /// </summary>
        public const string GetProducts0ByLocation1 = "https://api.weather.gov/products/types/{0}/locations/{1}";
        public const string GetProductsById0 = "https://api.weather.gov/products/{0}";
        public const string GetAlertsByZone0 = "https://api.weather.gov/alerts/active/zone/{0}";
        public const string GetLocationByPoints0 = "https://api.weather.gov/points/{0}";
        public const string GetLocationByStation0 = "https://api.weather.gov/stations/{0}/observations/latest?require_qc=true";
    }
}
