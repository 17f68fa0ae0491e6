using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ZennoVex.Utility
{
    public static class TextUtil
    {
        private const int MatlabHelpLineLength = 75;

        /// <summary>
        /// The text as MATLAB help comment lines: its words wrapped at 75 columns, each line
        /// starting with "% ", joined by line breaks.
        /// </summary>
        public static string TextToMatlabHelpString(string text)
        {
            var lines = new List<string>();
            string line = string.Empty;
            foreach (string word in Regex.Split(text.Trim(), @"\s+"))
            {
                if (line.Length > 0 && line.Length + 1 + word.Length > MatlabHelpLineLength)
                {
                    lines.Add("% " + line);
                    line = string.Empty;
                }
                line = line.Length == 0 ? word : line + " " + word;
            }
            lines.Add("% " + line);
            return string.Join("\n", lines);
        }
    }
}
