/*
 * Holds a grid identifier with X and Y coordinates, set one by one or all at once through the
 * constructor.
 */
namespace MELLERIX.Models
{
    public class Grid
    {
        public string Id { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public Grid()
        {

        }

        public Grid(string id, int x, int y)
        {
            Id = id;
            X = x;
            Y = y;
        }
    }
}
