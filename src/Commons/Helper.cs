/*
 * Turns literal backslash-n sequences in a string into real line breaks, while a doubled backslash
 * keeps the sequence as text.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace Visifire.Gauges.Commons
{
    #region Helper Class

    public class Helper
    {
        /// <summary>
        /// Formats a string which has "\\n" to "\n"
        /// </summary>
        /// <param name="text">String to be formatted</param>
        internal static string GetFormattedMultilineText(string text)
        {
            // Null or empty input gives an empty string.
            if (String.IsNullOrEmpty(text)) return "";

            string[] stringSeparators = new string[] { "\\n" };
            // Back-to-back separators leave empty pieces, which RemoveEmptyEntries drops, so two
            // in a row give one break.
            string[] lines = text.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            string formattedText = "";

            foreach (string line in lines)
            {
                // A piece ending in a backslash was escaped, so its "n" is put back and no break
                // is added.
                if (line.EndsWith("\\"))
                    formattedText = formattedText + line + "n";
                else
                    formattedText = formattedText + line + "\n";
            }

            if (text.EndsWith("\\n"))
                return formattedText;

            // Drops the break added after the last piece unless the input itself ended with the
            // separator.
            return formattedText.Substring(0, formattedText.Length - 1);
        }

    }

    #endregion //Helper Class

}
