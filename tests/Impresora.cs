using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MileLio.Commons.Interfaces;

// The stand-in printers are shared, so jobs of two tests must not interleave.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MileLio.Tests
{
    /// <summary>
    /// Reads what a stand-in printer of stubs/ received while a job ran.
    /// </summary>
    static class Impresora
    {
        public static readonly ParametrosAccesoImpresora Rollo = new ParametrosAccesoImpresora { PrinterName = "Rollo" };
        public static readonly ParametrosAccesoImpresora Talleto = new ParametrosAccesoImpresora { PrinterName = "Talleto" };

        /// <summary>ESC @, ESC R 7, ESC t 2; ESC c 0 3; ESC z 1.</summary>
        public const String Init = "\u001B@\u001BR\u0007\u001Bt\u0002\u001Bc0\u0003\u001Bz\u0001";
        /// <summary>GS V 65 0, then ESC @, ESC R 7, ESC t 2.</summary>
        public const String CutAndReset = "\u001DVA\u0000\u001B@\u001BR\u0007\u001Bt\u0002";

        static readonly Encoding Cp850 = Encoding.GetEncoding(850);

        public static byte[] Bytes(String cola, Action job)
        {
            String file = "/var/spool/standin/" + cola;
            long before = new FileInfo(file).Length;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            job();
            for (int i = 0; i < 300 && Lpstat(cola) != ""; i++)
                Thread.Sleep(100);
            return File.ReadAllBytes(file).Skip((int)before).ToArray();
        }

        /// <summary>What the queue received, read as code page 850.</summary>
        public static String Texto(String cola, Action job)
        {
            return Cp850.GetString(Bytes(cola, job));
        }

        /// <summary>A roll line in the normal print mode, as PrintLines sends its text.</summary>
        public static String Normal(String text)
        {
            return "\u001B!\u0000" + text + "\n";
        }

        /// <summary>
        /// The text a PostScript page draws: the strings of its TJ arrays, '|' between arrays and
        /// where a wide gap splits one.
        /// </summary>
        public static String Runs(String ps)
        {
            return String.Join("|", Regex.Matches(ps, @"\[((?:\\.|[^\]])*)\]\s*TJ").Cast<Match>().Select(array =>
                String.Concat(Regex.Matches(array.Groups[1].Value, @"\(((?:\\.|[^\\)])*)\)|(-?\d+)").Cast<Match>().Select(part =>
                    part.Groups[2].Success ? (int.Parse(part.Groups[2].Value) < -500 ? "|" : "") : part.Groups[1].Value))));
        }

        /// <summary>Where each block of text is placed on the page (the origins of its Tm).</summary>
        public static List<PointF> Positions(String ps)
        {
            return Regex.Matches(ps, @"\S+ \S+ \S+ \S+ (\S+) (\S+) Tm").Cast<Match>().Select(m => new PointF(
                float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToList();
        }

        static String Lpstat(String cola)
        {
            var lpstat = Process.Start(new ProcessStartInfo("lpstat", "-o " + cola) { UseShellExecute = false, RedirectStandardOutput = true });
            String output = lpstat.StandardOutput.ReadToEnd();
            lpstat.WaitForExit();
            return output.Trim();
        }
    }
}
