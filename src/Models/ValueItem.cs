/*
 * An immutable pair of a valid-time string and a value string, both fixed at construction.
 */
namespace MELLERIX.Models
{
    public class ValueItem
    {
        public string ValidTime { get; }

        public string Value { get; }

        public ValueItem(string validTime, string value)
        {
            ValidTime = validTime;
            Value = value;
        }
    }
}
