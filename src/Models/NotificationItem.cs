/*
 * Declares the NotificationItem type in the MELLERIX.Models namespace.
 */
namespace MELLERIX.Models
{
    public class NotificationItem
    {
    }
}
