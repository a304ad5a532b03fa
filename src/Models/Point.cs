/*
 * A mutable latitude and longitude pair that the constructor sets together.
 */
namespace MELLERIX.Models
{
    public class Point
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public Point(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
