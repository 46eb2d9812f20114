/*
 * Formats text into at most three rows of exactly 12 characters each. It splits on '\n', keeps the
 * first three lines, strips the trailing '\r', cuts or space-pads each line to 12 and joins the
 * rows with no separator. Example: "Hi\r\nThere" gives two padded rows, 24 characters in all.
 */
using System;
using System.Linq;
using System.Text;

namespace Miretra.Protocols.Kirk.Msf
{
    public class DefaultDisplayFormatter : IDisplayFormatter
    {

        private const int rows = 3;
        private const int cols = 12;


        public string FormatString(string input)
        {
            StringBuilder sb = new StringBuilder();

            foreach (string line in input.Split(new char[] { '\n' }).Take(rows))
            {
                string trimmedLine = line.TrimEnd(new char[] { '\n', '\r' });
                if (trimmedLine.Length >= cols)
                {
                    sb.Append(trimmedLine.Substring(0, cols));
                }
                else
                {
                    sb.Append(trimmedLine.PadRight(cols));
                }
            }

            return sb.ToString();
        }
    }
}
