/*
 * Exposes the current and available locations; setting and updating them are asynchronous, the
 * latter from a points string.
 */
using MELLERIX.Models;
using System.Threading.Tasks;

namespace MELLERIX.Services
{
    public interface ILocationProvider
    {
        Location CurrentLocation { get; }
        Location[] AvailableLocations { get; }
        Task SetCurrentLocation(Location location);
        Task UpdateLocations(string locationPoints);
    }
}
