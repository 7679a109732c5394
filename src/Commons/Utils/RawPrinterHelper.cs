using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace MileLio.Commons.Utils
{
    /// <summary>
    /// Sends ESC/POS commands and text to a receipt printer as raw jobs through CUPS, one job per
    /// call. Text goes out in code page 850, the table REINICIAR_Y_ESPANOL selects.
    /// </summary>
    public static class RawPrinterHelper
    {
        /// <summary>ESC @ initialises, ESC R 7 selects the Spanish set, ESC t 2 code page PC850.</summary>
        public const String REINICIAR_Y_ESPANOL = "\u001B@\u001BR\u0007\u001Bt\u0002";
        public const String SELECT_RECEIPT_AND_JOURNAL = "\u001Bc0\u0003";
        public const String PARALLEL_PRINTING_ON = "\u001Bz\u0001";
        public const String FEED_AND_TOTAL_CUT = "\u001DVA\u0000";
        public const String FUENTE_NEGRITA = "\u001BE\u0001";
        public const String FUENTE_NEGRITA_DOBLE_ALTO = "\u001B!\u0018";
        public const String FUENTE_NORMAL = "\u001B!\u0000";
        public const String IMPRESION_CENTRADO = "\u001Ba\u0001";
        public const String IMPRESION_IZQUIERDA = "\u001Ba\u0000";

        const byte ESC = 0x1B;
        const byte GS = 0x1D;
        const byte LF = 0x0A;

        static readonly Encoding Encoding850 = Encoding.GetEncoding(850);

        public static void SendStringToPrinter(String printerName, String text)
        {
            SendBytesToPrinter(printerName, Encoding850.GetBytes(text));
        }

        public static void SendLineToPrinter(String printerName, String line)
        {
            SendStringToPrinter(printerName, line + "\n");
        }

        /// <summary>
        /// Sends all the lines as one job: for each, its alignment and print mode, the text and a
        /// line feed, then the feed in dots when there is one, and a feed and partial cut when the
        /// line asks for it.
        /// </summary>
        public static void PrintLines(String printerName, List<RawPrintLine> lines)
        {
            List<byte> job = new List<byte>();

            foreach (RawPrintLine line in lines)
            {
                job.AddRange(new byte[] { ESC, (byte)'a', (byte)line.Alignment, ESC, (byte)'!', (byte)line.FontWeigth });
                job.AddRange(Encoding850.GetBytes(line.Text ?? ""));
                job.Add(LF);
                if (line.Feed > 0)
                    job.AddRange(new byte[] { ESC, (byte)'J', (byte)line.Feed });
                if (line.Cut)
                    job.AddRange(new byte[] { GS, (byte)'V', 66, 0 });
            }

            SendBytesToPrinter(printerName, job.ToArray());
        }

        const int HTTP_STATUS_CONTINUE = 100;
        const int IPP_STATUS_LAST_SUCCESS = 0xFF;

        [DllImport("libcups.so.2")]
        static extern int cupsCreateJob(IntPtr http, String printer, String title, int numOptions, IntPtr options);

        [DllImport("libcups.so.2")]
        static extern int cupsStartDocument(IntPtr http, String printer, int jobId, String docName, String format, int lastDocument);

        [DllImport("libcups.so.2")]
        static extern int cupsWriteRequestData(IntPtr http, byte[] buffer, UIntPtr length);

        [DllImport("libcups.so.2")]
        static extern int cupsFinishDocument(IntPtr http, String printer);

        [DllImport("libcups.so.2")]
        static extern IntPtr cupsLastErrorString();

        /// <summary>
        /// One raw job on the default CUPS server; the bytes reach the printer unchanged.
        /// </summary>
        static void SendBytesToPrinter(String printerName, byte[] bytes)
        {
            int job = cupsCreateJob(IntPtr.Zero, printerName, "MileLio", 0, IntPtr.Zero);

            if (job == 0
                || cupsStartDocument(IntPtr.Zero, printerName, job, "MileLio", "application/vnd.cups-raw", 1) != HTTP_STATUS_CONTINUE
                || cupsWriteRequestData(IntPtr.Zero, bytes, (UIntPtr)bytes.Length) != HTTP_STATUS_CONTINUE
                || cupsFinishDocument(IntPtr.Zero, printerName) > IPP_STATUS_LAST_SUCCESS)
                throw new InvalidOperationException(String.Format("La impresora {0} no aceptó el trabajo: {1}",
                    printerName, Marshal.PtrToStringAnsi(cupsLastErrorString())));
        }
    }
}
