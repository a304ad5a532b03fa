/*
 * Checks how AfdProduct splits a forecast discussion text into headed sections. Each section is a
 * tuple of heading, period and body. GetSections takes an optional comma-separated list of
 * headings: with a list, sections come back in the list's order; with no list, they come back in
 * text order. Parsing stops at the "$$" terminator, and the product's Timestamp is read from the
 * same text.
 */
using MELLERIX.Models;
using Xunit;

namespace MELLERIX.Tests
{
    public class AfdProductTests
    {
        /// <summary>
        /// The text has five headed sections before "$$" and a second AVIATION heading after it.
        /// The assertions use that extra heading to show the part after "$$" is never read.
        /// </summary>
        private const string Text = "000\nFXUS64 KHGX 150312\nAFDHGX\n\nArea Forecast Discussion\n1012 PM CDT Mon Oct 14 2030\n\n" +
            ".MARINE...\nSeas 4 to 6 feet.\n\n&&\n\n" +
            ".AVIATION...\nVFR tonight.\n\n" +
            ".SHORT TERM (Tonight through Tuesday)...\nRain spreads inland.\n12Z runs agree.\nStorms Tuesday.\n\n" +
            ".FIRE WEATHER...\nNo concerns.\n\n" +
            ".LONG TERM [Wednesday through Sunday]...\nA front arrives.\n\n$$\n\n.AVIATION...\nAfter the end.\n";

        [Fact]
        public void GetSectionsGivesTheRequestedSectionsInOrderUpToTheEnd()
        {
            var product = new AfdProduct { ProductText = Text };

            var sections = product.GetSections("SHORT TERM,LONG TERM,AVIATION,MARINE");

            Assert.Equal(new[] { "SHORT TERM", "LONG TERM", "AVIATION", "MARINE" }, sections.ConvertAll(s => s.Item1));
            // The period is the text inside either parentheses or square brackets, with the
            // brackets themselves removed, as the LONG TERM case below shows.
            Assert.Equal("Tonight through Tuesday", sections[0].Item2);
            Assert.Equal("Wednesday through Sunday", sections[1].Item2);
            // AVIATION has no bracketed period, so its period is the empty string, not null.
            Assert.Equal("", sections[2].Item2);
            // The expected body joins its lines with single spaces, and the sample's "12Z runs
            // agree." line is not part of it.
            Assert.Equal("Rain spreads inland. Storms Tuesday.", sections[0].Item3);
            Assert.Equal("A front arrives.", sections[1].Item3);
            // The body comes from the AVIATION section before "$$", so "After the end." is never
            // picked up.
            Assert.Equal("VFR tonight.", sections[2].Item3);
            Assert.Equal("1012 PM CDT Mon Oct 14 2030", product.Timestamp);

            var all = new AfdProduct { ProductText = Text }.GetSections();

            Assert.Equal(new[] { "MARINE", "AVIATION", "SHORT TERM", "FIRE WEATHER", "LONG TERM" }, all.ConvertAll(s => s.Item1));
            // The product that was first asked for a filtered list now gives the same full list as
            // a fresh product, so the earlier filter does not stay with the instance.
            Assert.Equal(all, product.GetSections());
        }
    }
}
