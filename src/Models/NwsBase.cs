namespace MELLERIX.Models
{
    /// <summary>
    /// Base of the weather service's items; Id is the item's id as the service gives it.
    /// </summary>
    public class NwsBase
    {
        public string Id { get; set; }
    }
}
