/*
 * Splits a text product's body into titled sections, returned as (title, details, text) tuples.
 * GetSections cuts ProductText into lines, stops at a "$$" line, records the first line containing
 * "CDT" as Timestamp, and queues the line numbers of section headers. An optional comma-separated
 * list of title prefixes both filters the sections and orders the result, through
 * IsSectionRequested and the _requestedSections field it shares with GetSections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MELLERIX.Models
{
    public class AfdProduct : Product
    {
        public string Timestamp { get; set; }
        /// <summary>
        /// Holds the prefixes of the latest filtered call, or null; GetSections sets it before
        /// IsSectionRequested reads it.
        /// </summary>
        private string[] _requestedSections;
        public List<Tuple<string, string, string>> GetSections()
        {
            return GetSections(null);
        }
        public List<Tuple<string, string, string>> GetSections(string requestedSections)
        {
            var sectionPositions = new Queue<int>();
            var lines = ProductText.Split(new[] { "\n" }, StringSplitOptions.None);
            var numberOfLines = lines.Length;

            for (var currentLine = 0; currentLine < numberOfLines; currentLine++)
            {
                // Leading dots and spaces are dropped so a header such as ".TONIGHT..." is
                // recognised.
                var line = lines[currentLine].TrimStart(new char[] { '.', ' ' });
                if (line == "$$")
                {
                    numberOfLines = currentLine;
                    break;
                }
                // Only the first such line is kept, and a Timestamp set by an earlier call is not
                // replaced.
                if (line.Contains("CDT") && string.IsNullOrEmpty(Timestamp))
                {
                    Timestamp = line;
                }
                else if (!string.IsNullOrEmpty(line) && line != "&&" && !char.IsDigit(line[0]) && line.Length > 3
                    && char.IsUpper(line[0]) && char.IsUpper(line[1]) && char.IsUpper(line[2]) && char.IsUpper(line[3]) && line.EndsWith("..."))
                {
                    // A header has at least four characters, starts with four uppercase letters
                    // and ends with "...", e.g. "AVIATION...".
                    sectionPositions.Enqueue(currentLine);
                }
            }
            var sectionsListLength = sectionPositions.Count;

            if (!string.IsNullOrEmpty(requestedSections))
            {
                _requestedSections = requestedSections.Split(',');
                sectionsListLength = _requestedSections.Length;
            }
            else
                _requestedSections = null;

            // With a filter the array has one slot per requested prefix, so a slot stays null when
            // no section matches it.
            var sections = new Tuple<string, string, string>[sectionsListLength];

            while (sectionPositions.Count > 0)
            {
                var begin = sectionPositions.Dequeue();
                // Each section's text runs up to the next header; the last one runs to the "$$"
                // line or the end of the text.
                var end = sectionPositions.Count > 0 ? sectionPositions.Peek() : numberOfLines;

                var sb = new StringBuilder();
                var title = lines[begin].Trim(new char[] { '.', ' ' });
                var details = string.Empty;

                // Without a filter, each section takes the next slot, so the list keeps document
                // order.
                var index = sectionsListLength - sectionPositions.Count - 1;

                // Without a filter, with three headers the first dequeue leaves two, giving index
                // 3 - 2 - 1 = 0. With one, index becomes the matching prefix's position, and a
                // later section matching the same prefix overwrites that slot.
                if (_requestedSections != null && _requestedSections.Length > 0 && !IsSectionRequested(title, out index))
                    continue;

                // Text after the first bracket becomes details and the part before it stays as the
                // title, e.g. "HYDROLOGY (UPDATED)" gives "HYDROLOGY " and "UPDATED".
                if (title.Contains("["))
                {
                    var titleSplit = title.Split('[');
                    title = titleSplit[0];
                    details = titleSplit[1].Replace("]", "");
                }
                else if (title.Contains("("))
                {
                    var titleSplit = title.Split('(');
                    title = titleSplit[0];
                    details = titleSplit[1].Replace(")", "");
                }

                for (var line = begin + 1; line < end; line++)
                {
                    var text = lines[line];
                    // Lines beginning with a digit and "&&" lines are left out of the section
                    // text.
                    if (!string.IsNullOrEmpty(text) && char.IsDigit(text[0]))
                        continue;
                    if (text == "&&")
                        continue;
                    else if (text == string.Empty)
                        sb.Append("\n\n");
                    else
                        // A line wrapped from the one before is joined to it by a space.
                        sb.Append(sb.Length > 0 && sb[sb.Length - 1] != '\n' ? " " + text : text);
                }

                // A section with a blank title or no text leaves its slot null, and null slots are
                // dropped below.
                if (!string.IsNullOrWhiteSpace(title) && sb.Length >= 1)
                {
                    sections[index] = new Tuple<string, string, string>(title.Trim(), details, sb.ToString().Trim());
                }
            }

            var list = new List<Tuple<string, string, string>>();

            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i] is object)
                    list.Add(sections[i]);
            }

            return list;
        }

        /// <summary>
        /// Returns the position of the first prefix the title starts with; on no match position is
        /// set to the array length and false makes the caller skip the section.
        /// </summary>
        private bool IsSectionRequested(string s, out int position)
        {
            var size = _requestedSections.Length;
            for (var i = 0; i < size; i++)
            {
                if (s.StartsWith(_requestedSections[i]))
                {
                    position = i;
                    return true;
                }
            }
            position = size;
            return false;
        }
    }
}
