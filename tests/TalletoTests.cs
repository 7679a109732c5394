/*
 * Checks the pre-printed form printable, whose invoices and delivery notes come out as PostScript
 * pages. Runs reduces a page to its "|"-joined text, and Positions reads where the strings are
 * drawn. The tests cover the RUT box, item and total rows, pagination and the margin properties.
 * Exchange tickets and card vouchers must go to the roll queue exactly as ImpresionRollo prints
 * them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using MileLio.Commons.Interfaces;
using MileLio.Example;
using MileLio.Imprimibles;
using Xunit;
using static MileLio.Tests.Impresora;

namespace MileLio.Tests
{
    // libgdiplus drops the strings drawn into a clipped layout rectangle (header notes and
    // observations) and wraps the rest in narrow boxes, so short values are used and only the
    // strings drawn with NoClip are read (../shared/NOTES.md).
    public class TalletoTests
    {
        static String Factura(ImpresionTalleto talleto, Factura factura)
        {
            // As with the roll printable, PrintFactura must return null.
            return Texto("Talleto", () => Assert.Null(talleto.PrintFactura(factura, 1, "ORIGINAL", null, 3, Talleto)));
        }

        static String Remito(ImpresionTalleto talleto, Remito remito)
        {
            return Texto("Talleto", () => talleto.PrintRemito(remito, 1, "ORIGINAL", Talleto));
        }

        static Factura ShortFactura()
        {
            Factura factura = Muestras.Factura();
            factura.NumRegImpositivo = "2190";
            factura.TipoDocumentoNombre = "FC";
            factura.SerieYNroInterno = "77";
            return factura;
        }

        static Remito ShortRemito()
        {
            Remito remito = Muestras.Remito();
            remito.TipoDocumentoNombre = "RM";
            remito.SerieYNroInterno = "9";
            return remito;
        }

        [Fact]
        public void FacturaPrintsOnePageWithRutDocumentItemsTotalsAndCopyLabel()
        {
            String ps = Factura(new ImpresionTalleto(), ShortFactura());

            Assert.StartsWith("%!PS-Adobe", ps);
            Assert.Contains("%%Pages: 1\n", ps);
            String runs = Runs(ps);
            // The page opens with the RUT, then the document type and the serial number.
            Assert.StartsWith("2190|FC|77|", runs);
            Assert.Contains("|2|MCAM-001 Camisa", runs);
            Assert.Contains("|1|Pago con vale", runs);
            Assert.EndsWith("|VIA 1: ORIGINAL", runs);
        }

        [Fact]
        public void RemitoPrintsOnePageWithDashesDocumentItemsAndCopyLabel()
        {
            String ps = Remito(new ImpresionTalleto(), ShortRemito());

            Assert.Contains("%%Pages: 1\n", ps);
            String runs = Runs(ps);
            // A delivery note without a RUT fills the box with twelve dashes and the
            // final-consumer X.
            Assert.StartsWith("------------X|RM|9|", runs);
            Assert.Contains("|2|MCAM-001 - Camisa", runs);
            Assert.Contains("|1|4PAN-002", runs);
            Assert.EndsWith("|VIA 1: ORIGINAL", runs);
        }

        // Rows that would run past the item area go on to a next page under the same header; the
        // totals and copy label close the last page.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LongDocumentsGoOnToANextPage(bool factura)
        {
            // Thirty single-unit rows are enough to overflow the first page's item area.
            var filas = Enumerable.Range(1, 30);
            Factura conFilas = ShortFactura();
            conFilas.LineasReales = filas.Select(n => (IFacturaLinea)new FacturaLinea { Cantidad = 1, Talle = "M", TextoLinea = "Q" + n, MonedaSimbolo = "$" }).ToList();
            Remito remito = ShortRemito();
            remito.Lineas = filas.Select(n => new RemitoLinea { Cantidad = 1, Talle = "M", CodigoSKU = "Q" + n, Producto = "x" }).ToList();
            String ps = factura ? Factura(new ImpresionTalleto(), conFilas) : Remito(new ImpresionTalleto(), remito);

            Assert.Contains("%%Pages: 2\n", ps);
            String[] pages = ps.Split(new[] { "%%Page: " }, StringSplitOptions.None).Skip(1).Select(Runs).ToArray();
            // The header repeats on every page.
            Assert.All(pages, page => Assert.StartsWith(factura ? "2190|FC|77|" : "------------X|RM|9|", page));
            // The copy label appears only on the last page.
            Assert.DoesNotContain("VIA", pages[0]);
            Assert.EndsWith("|VIA 1: ORIGINAL", pages[1]);
            // Collecting every Q number across both pages must give exactly 1 to 30 in order, so
            // no row is lost or repeated at the page break.
            Assert.Equal(filas, Regex.Matches(String.Join("|", pages), @"Q(\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)));
        }

        [Fact]
        public void WithoutARutTheBoxGetsDashesAndTheFinalConsumerX()
        {
            Factura factura = ShortFactura();
            // A whitespace-only RUT counts as missing.
            factura.NumRegImpositivo = " ";
            Assert.StartsWith("------------X|FC|", Runs(Factura(new ImpresionTalleto(), factura)));

            Remito remito = ShortRemito();
            remito.SucursalDestinoRUT = "22";
            // The delivery-note box takes the destination branch RUT. With a client RUT as well,
            // the client RUT is written first with no separator: "11" then "22" gives "1122".
            Assert.StartsWith("22|RM|", Runs(Remito(new ImpresionTalleto(), remito)));
            remito.ClienteRUT = "11";
            Assert.StartsWith("1122|RM|", Runs(Remito(new ImpresionTalleto(), remito)));
        }

        [Fact]
        public void DiscountLineOnlyForAPositiveDiscountTotal()
        {
            Factura factura = ShortFactura();
            Assert.Contains("|Total |", Runs(Factura(new ImpresionTalleto(), factura)));
            factura.TotalDescuentos = 0;
            // With a zero discount total, no run containing "Total" remains.
            Assert.DoesNotContain("Total", Runs(Factura(new ImpresionTalleto(), factura)));
        }

        static List<Tuple<String, String>> Margins(String top, String left)
        {
            return new List<Tuple<String, String>> { Tuple.Create("TopMargin", top), Tuple.Create("LeftMargin", left) };
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void MarginsMoveTheWholeLayoutAndBlankOrNonIntegerValuesKeepThem(bool factura)
        {
            var talleto = new ImpresionTalleto();
            // Only these two properties are exposed, top margin first.
            Assert.Equal(new[] { "TopMargin", "LeftMargin" }, talleto.GetCustomizableProperties().Select(p => p.Item1));
            Func<List<PointF>> print = () => Positions(factura ? Factura(talleto, ShortFactura()) : Remito(talleto, ShortRemito()));

            List<PointF> before = print();
            talleto.SetCustomizableProperties(Margins("10", "3"));
            List<PointF> moved = print();
            // A blank top and a non-integer left leave the earlier 10 and 3 in place, so the
            // output matches the moved one.
            talleto.SetCustomizableProperties(Margins("", "3.5"));
            Assert.Equal(moved, print());

            // Header, item rows, totals and copy label all move by the same offset, 10 down and 3 right.
            Assert.Equal(before.Count, moved.Count);
            // The first string's offset serves as the expected shift. Its height-to-width ratio
            // must be 10 to 3, so both margins scale alike.
            SizeF shift = new SizeF(moved[0].X - before[0].X, moved[0].Y - before[0].Y);
            Assert.True(shift.Width > 0);
            Assert.Equal(10 / 3.0, shift.Height / shift.Width, 3);
            for (int i = 0; i < before.Count; i++)
                Assert.Equal(moved[i], before[i] + shift);
        }

        [Fact]
        public void TicketCambioAndVoucherGoToTheRollAsImpresionRolloPrintsThem()
        {
            Factura factura = Muestras.Factura();
            MedioPago pago = Muestras.PagoTarjeta();
            // The voucher bytes must be identical to the roll printable's output.
            Assert.Equal(Bytes("Rollo", () => new ImpresionRollo().PrintVoucherTC(factura, pago, Rollo)),
                Bytes("Rollo", () => new ImpresionTalleto().PrintVoucherTC(factura, pago, Rollo)));

            // The exchange ticket prints the time it is printed at; the rest must match.
            Func<Imprimible, String> cambio = imprimible => Regex.Replace(Texto("Rollo", () => imprimible.PrintTicketCambio(
                factura, factura.LineasReales, null, null, Rollo, "c-1")), "FECHA: [^\n]*", "");
            // With the FECHA line removed, the two exchange tickets must match.
            Assert.Equal(cambio(new ImpresionRollo()), cambio(new ImpresionTalleto()));
        }

        [Fact]
        public void BothPrintablesIdentifyThemselvesToTheHost()
        {
            Imprimible rollo = new ImpresionRollo(), talleto = new ImpresionTalleto();

            // The roll printable has ID 1 and the form printable ID 2, and neither returns an
            // invoice number.
            Assert.Equal(1, rollo.GetImprimibleID());
            Assert.Equal("Impresion en Rollo", rollo.GetDisplayName());
            Assert.False(rollo.PrintFacturaRetornaNroFactura);
            Assert.Empty(rollo.GetCustomizableProperties());
            Assert.Equal(2, talleto.GetImprimibleID());
            Assert.Equal("Impresión Obberio's", talleto.GetDisplayName());
            Assert.False(talleto.PrintFacturaRetornaNroFactura);
        }
    }
}
