/*
 * A value type pairing a scale number with a colour and the condition strings for that stage;
 * copies still share one Conditions sequence.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MELLERIX.Models
{
    public struct Stage
    {
        public int Scale { get; set; }

        public Color Color { get; set; }

        public IEnumerable<string> Conditions { get; set; }

        public Stage(int scale, Color color, IEnumerable<string> conditions)
        {
            Scale = scale;
            Color = color;
            Conditions = conditions;
        }
    }
}
