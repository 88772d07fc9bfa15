// Part of the Revit stand-in: the console on which the user's hand work (picks, dialog choices, placement points) is asked.
using System;
using System.Globalization;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    internal static class UiConsole
    {
        /// <summary>Prints the question and reads one line. Returns null for an empty line or end of input.</summary>
        internal static string Ask(string question)
        {
            Console.Out.WriteLine("[Revit] " + question);
            Console.Out.Flush();
            string line = Console.In.ReadLine();
            if (line == null) return null;
            line = line.Trim();
            return line.Length == 0 ? null : line;
        }

        /// <summary>Parses "x y z" (spaces, commas or semicolons between; invariant culture; feet). "x y" gives z = 0.</summary>
        internal static XYZ ParsePoint(string text)
        {
            string[] parts = text.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts.Length > 3) return null;
            var v = new double[3];
            for (int i = 0; i < parts.Length; i++)
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v[i])) return null;
            return new XYZ(v[0], v[1], v[2]);
        }

        /// <summary>Asks for a point until one parses. Returns null on an empty line / end of input (meaning: emptyMeans).</summary>
        internal static XYZ AskPoint(string question, string emptyMeans = "cancel")
        {
            while (true)
            {
                string line = Ask(question + " [point \"x y z\" in feet; empty line = " + emptyMeans + "]");
                if (line == null) return null;
                XYZ p = ParsePoint(line);
                if (p != null) return p;
                Console.Out.WriteLine("[Revit] Not a point: " + line);
            }
        }
    }
}
