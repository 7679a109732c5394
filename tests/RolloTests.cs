/*
 * Checks the bytes the roll printable sends for invoices, delivery notes, exchange tickets, card
 * vouchers, the test page and raw line lists. Each document is printed to the "Rollo" queue, the
 * captured output is read back as text or bytes, and the assertions check escape sequences,
 * fragments and their order. The Factura, Voucher, Remito and Cambio helpers fix the copy number,
 * copy label and target printer, so each test only changes the sample data from Muestras. InOrder
 * lets a test check the order of sections without pinning exact offsets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using MileLio.Example;
using MileLio.Imprimibles;
using Xunit;
using static MileLio.Tests.Impresora;

namespace MileLio.Tests
{
    public class RolloTests
    {
        static String Factura(Factura factura, List<String> footer = null)
        {
            // The Factura call must also return null, which matches PrintFacturaRetornaNroFactura
            // being false for this printable.
            return Texto("Rollo", () => Assert.Null(new ImpresionRollo().PrintFactura(factura, 1, "ORIGINAL", footer, 3, Rollo)));
        }

        static String Voucher(MedioPago pago)
        {
            return Texto("Rollo", () => new ImpresionRollo().PrintVoucherTC(Muestras.Factura(), pago, Rollo));
        }

        static String Remito(Remito remito)
        {
            return Texto("Rollo", () => new ImpresionRollo().PrintRemito(remito, 1, "ORIGINAL", Rollo));
        }

        static void InOrder(String roll, params String[] parts)
        {
            // Only the first ordinal match of each part counts. For roll "abc" and parts "b", "a",
            // the array is [1, 0] and sorting gives [0, 1], so the check fails.
            int[] at = parts.Select(p => roll.IndexOf(p, StringComparison.Ordinal)).ToArray();
            // Without this check a missing part (-1) would sort first and could still pass the
            // order check.
            Assert.DoesNotContain(-1, at);
            // OrderBy is stable, so parts that share a start index, or are repeated, still pass.
            Assert.Equal(at.OrderBy(i => i), at);
        }

        [Fact]
        public void FacturaPrintsHeaderLinesTotalsPaymentsAndFooterBetweenInitAndCut()
        {
            Factura factura = Muestras.Factura();
            factura.HasValeAutoGenerado = true;
            factura.ValeAutogeneradoID = 77;
            String roll = Factura(factura, new List<String> { "Pie de ticket" });

            // The bold command goes straight to the printer while the footer is built, so ahead of the lines.
            Assert.StartsWith(Init + "\u001BE\u0001\u001Ba\u0001\u001B!8Sucursal Centro\n\u001BJ\u0005", roll);
            InOrder(roll, "e-Ticket", "CANC. 5012", "PAGO CON VALE", "TOTAL $       3,160.00", "Pagos", "Gracias por su visita",
                "Pie de ticket", "- VALE -", "Referencia: 77", "Saldo de su tarjeta\nClub Ejemplo: 1,234.5");
            Assert.EndsWith(CutAndReset, roll);
        }

        [Fact]
        public void BuyerRutRowOnlyWhenTheInvoiceHasOne()
        {
            Factura factura = Muestras.Factura();
            // The sample invoice has a RUT; setting it to null must remove the whole row, label
            // included.
            Assert.Contains("RUT COMPRADOR: 219999990019", Factura(factura));
            factura.NumRegImpositivo = null;
            Assert.DoesNotContain("RUT COMPRADOR", Factura(factura));
        }

        [Fact]
        public void DiscountIsAnAmountWithVouchersAndAPercentageOtherwise()
        {
            Factura factura = Muestras.Factura();
            factura.DescuentoTotalPorcentaje = 10;
            // With a voucher payment the 10% discount prints as an amount. Clearing
            // HasMedioPagoVale switches it to a percentage, and HasValeAutoGenerado alone brings
            // back the amount, so either flag chooses the amount form.
            Assert.Contains("Descuento$     660.00", Factura(factura));
            factura.HasMedioPagoVale = false;
            Assert.Contains("Descuento     10.00 %", Factura(factura));
            factura.HasValeAutoGenerado = true;
            Assert.Contains("Descuento$     660.00", Factura(factura));
        }

        [Fact]
        public void PaymentsShowTheDescriptionsTheirTypeCallsFor()
        {
            Factura factura = Muestras.Factura();
            factura.IFacturaMediosPagoSinVales = new List<IFacturaMedioPago>
            {
                new MedioPago { TipoMPago = TipoMPago.CUENTA_CORRIENTE_CLIENTE, TipoMedioPagoDesc = "Cuenta", Descripcion = "c1", MonedaSimbolo = "$", Monto = 10 },
                new MedioPago { TipoMPago = TipoMPago.PAGO_CUENTA_CORRIENTE_SIND, TipoMedioPagoDesc = "Sind", Descripcion = "s1", MonedaSimbolo = "$", Monto = 10 },
                new MedioPago { TipoMPago = TipoMPago.NOTA_DE_CREDITO, TipoMedioPagoDesc = "NC", Descripcion = "n1", MonedaSimbolo = "$", Monto = 10 },
                new MedioPago { TipoMPago = TipoMPago.TARJETA_DE_CREDITO, TipoMedioPagoDesc = "Tarjeta", Descripcion = "VISA", MonedaSimbolo = "$", Monto = 10 },
                new MedioPago { TipoMPago = TipoMPago.EFECTIVO, TipoMedioPagoDesc = "Efectivo", Descripcion = "Pesos", MonedaSimbolo = "$", Monto = 1234.5m }
            };
            // The expected text per type is the type description only (current account), the
            // description only (union account and credit card), or both (credit note and cash).
            // The amount 1234.5 prints as "1,234.50".
            InOrder(Factura(factura), "Pagos", Normal("Cuenta $ 10.00"), Normal("s1 $ 10.00"), Normal("NC n1 $ 10.00"),
                Normal("VISA $ 10.00"), Normal("Efectivo Pesos $ 1,234.50"));

            factura.IFacturaMediosPagoSinVales.Clear();
            // With no non-voucher payments the "Pagos" heading is left out as well.
            Assert.DoesNotContain("Pagos", Factura(factura));
        }

        [Fact]
        public void RemitoPrintsHeaderLinesAndDescriptionBetweenInitAndCut()
        {
            String roll = Remito(Muestras.Remito());

            // Unlike the invoice header, no bold command comes before the alignment.
            Assert.StartsWith(Init + "\u001Ba\u0001\u001B!8Sucursal Centro\n\u001BJ\u0005", roll);
            // The item row is laid out as a 25-wide left-aligned code, a 10-wide size and a 5-wide
            // right-aligned quantity, 40 characters in all.
            InOrder(roll, "R-000123", "DESTINO: Ana Pérez\n", "Comercial Sur", "Calle Sur 555", "Camisa manga larga",
                "CAM-001".PadRight(25) + "M".PadRight(10) + "2".PadLeft(5), "Total Artículos:        3", "Entrega en horario de tarde");
            Assert.EndsWith(CutAndReset, roll);
        }

        [Fact]
        public void RemitoGoesToTheDestinationBranchOrElseToTheClient()
        {
            Remito remito = Muestras.Remito();
            remito.SucursalDestino = "Sucursal Norte";
            remito.DepositoDestino = "Depósito 2";
            String branch = Remito(remito);
            // When a destination branch is set, the branch and its depot replace the client as
            // DESTINO.
            InOrder(branch, "DESTINO: Sucursal Norte\n", "Depósito 2\n");
            Assert.DoesNotContain("Ana Pérez", branch);

            // A destination of only whitespace counts as none, so the note falls back to the
            // client name and RUT, and the depot is dropped.
            remito.SucursalDestino = " ";
            remito.ClienteEmpresa = null;
            remito.ClienteRUT = "2100";
            String client = Remito(remito);
            InOrder(client, "DESTINO: Ana Pérez\n", "RUT: 2100\n");
            Assert.DoesNotContain("Depósito 2", client);
        }

        /// <summary>
        /// Quantities 2, 0 and -1 and a 50-character text exercise the row filter and the 40-column
        /// cut.
        /// </summary>
        static readonly List<IFacturaLinea> Lineas = new List<IFacturaLinea>
        {
            new FacturaLinea { Cantidad = 2, TextoLinea = "CAMISA" },
            new FacturaLinea { Cantidad = 0, TextoLinea = "CERO" },
            new FacturaLinea { Cantidad = -1, TextoLinea = "DEVUELTA" },
            new FacturaLinea { Cantidad = 1, TextoLinea = new String('x', 50) }
        };

        static String Cambio()
        {
            // "c-1" and the branch name come out in upper case ("C-1", "SUCURSAL CENTRO").
            return Texto("Rollo", () => new ImpresionRollo().PrintTicketCambio(Muestras.Factura(), Lineas,
                new List<String> { "POST VENTA" }, new List<String> { "Pie" }, Rollo, "c-1"));
        }

        [Fact]
        public void TicketCambioPrintsHeaderTicketDataRowsAndFooterThenCuts()
        {
            String roll = Cambio();

            // Unlike the invoice, the exchange ticket starts straight with the caller's header
            // line, with no Init. A feed of 0x14 separates that line from the bold title.
            Assert.StartsWith("\u001Ba\u0001\u001B!\bPOST VENTA\n\u001BJ\u0014\u001Ba\u0001\u001B!8TICKET DE CAMBIO\n", roll);
            InOrder(roll, "SUCURSAL CENTRO", "FACTURA REF: 987654", "E-TICKET A-12345", "Nro Ticket: C-1", "CANT PRODUCTO",
                "CAMISA", "PRESENTAR ESTE COMPROBANTE PARA CAMBIOS", "Gracias por su visita", "Pie");
            Assert.EndsWith(CutAndReset, roll);
        }

        [Fact]
        public void TicketCambioSkipsNonPositiveQuantitiesAndCutsRowsAt40()
        {
            String roll = Cambio();

            // " 1   " is 5 characters, so 35 'x' characters leave the row at 40.
            InOrder(roll, Normal(" 2   CAMISA"), Normal(" 1   " + new String('x', 35)));
            Assert.DoesNotContain("CERO", roll);
            Assert.DoesNotContain("DEVUELTA", roll);
        }

        [Fact]
        public void VoucherPrintsMerchantThenCustomerCopyEachCutAfterItsLabel()
        {
            String roll = Voucher(Muestras.PagoTarjeta());

            // The cut that follows the merchant label splits the roll into two copies. cut > 0
            // also proves the label does not open the roll.
            int cut = roll.IndexOf("*** ORIGINAL COMERCIO ***\n\u001DVB\u0000", StringComparison.Ordinal);
            Assert.True(cut > 0);
            Assert.StartsWith("\u001Ba\u0001\u001B!\u0000Venta VISA Crédito\n", roll);
            foreach (String copy in new[] { roll.Substring(0, cut), roll.Substring(cut) })
                InOrder(copy, "Venta VISA Crédito", "Sucursal Centro", "Titular:  ANA PEREZ", "Total a Pagar:");
            Assert.EndsWith("*** COPIA CLIENTE ***\n\u001DVB\u0000", roll);
        }

        [Fact]
        public void OnlineCreditVoucherHasTheSignatureBlockRefundRowsAndTheSplitDgiText()
        {
            String roll = Voucher(Muestras.PagoTarjeta());

            Assert.Contains(Normal("Transacción - ON Line"), roll);
            // No transaction document, so the operation number is the invoice reference.
            Assert.Contains("Operación:     987654 ", roll);
            Assert.Contains("Ticket:   345 ", roll);
            // The signature text appears once in each copy.
            Assert.Equal(2, roll.Split(new[] { "Conforme por la cantidad indicada" }, StringSplitOptions.None).Length - 1);
            InOrder(roll, "1.234.567-8", "Cédula de Identidad", "Teléfono", "Firma ANA PEREZ", "ORIGINAL COMERCIO");
            Assert.DoesNotContain("No Requiere Firma", roll);
            // 2,000.00 minus a 36.07 VAT refund gives 1,963.93. The legal note is centred on two
            // 40-column lines: 8 + 23 + 9 and 13 + 14 + 13.
            InOrder(roll, "            Importe:    $  2,000.00", "           Dev. IVA:    $    -36.07",
                "      Total a Pagar:    $  1,963.93", Normal(new String(' ', 8) + "Se aplicó la devolución" + new String(' ', 9)),
                Normal(new String(' ', 13) + "de IVA por ley" + new String(' ', 13)));
        }

        [Fact]
        public void OfflineManualDebitRefundVoucherNeedsNoSignature()
        {
            MedioPago pago = Muestras.PagoTarjeta();
            // A refund prints as "Anulación". The debit card type gives "Débito" even though
            // TarjetaCreditoEsDebito is null.
            pago.TarjetaCreditoEsDevolucion = true;
            pago.TarjetaCreditoTipoTarjeta = TipoTarjeta.DEBITO;
            pago.TarjetaCreditoAutorizacionManual = true;
            // Manual authorization together with manual reading yields "OFF Line - Manual".
            pago.TarjetaCreditoLecturaManual = true;
            pago.TarjetaCreditoDocTransact = "TX9";
            pago.TarjetaCreditoMontoReintegroImp = null;
            pago.TarjetaCreditoEsDebito = null;
            // A ticket number of "0" prints as "---".
            pago.NumeroTicket = "0";
            String roll = Voucher(pago);

            Assert.StartsWith("\u001Ba\u0001\u001B!\u0000Anulación VISA Débito\n", roll);
            Assert.Contains(Normal("Transacción - OFF Line - Manual"), roll);
            Assert.Contains("Operación:     TX9 ", roll);
            Assert.Contains("Ticket:   --- ", roll);
            Assert.DoesNotContain("Conforme", roll);
            Assert.DoesNotContain("Firma ANA PEREZ", roll);
            Assert.Contains("*** No Requiere Firma de Cliente ***", roll);
            // With no refund amount, the Importe and Dev. IVA rows disappear and the total stays
            // at the full 2,000.00.
            Assert.DoesNotContain("Importe:", roll);
            Assert.Contains("      Total a Pagar:    $  2,000.00", roll);
        }

        [Fact]
        public void PrintTestSendsInitOneCentredLineInCodePage850AndCut()
        {
            byte[] sent = Bytes("Rollo", () => new ImpresionRollo().PrintTest("Rollo"));

            // 0xA2 is ó in code page 850.
            Assert.Equal(Init + "\u001Ba\u0001\u001B!\u0000*** Prueba de Impresi\u00A2n mileLio ***\n\u001DVB\u0000" + CutAndReset,
                new String(sent.Select(b => (char)b).ToArray()));
        }

        [Fact]
        public void PrintLinesSendsAlignmentPrintModeTextFeedAndCut()
        {
            String roll = Texto("Rollo", () => RawPrinterHelper.PrintLines("Rollo", new List<RawPrintLine>
            {
                new RawPrintLine("a", PrintAlignment.Left, FontWeigth.Normal, 0),
                new RawPrintLine("b", PrintAlignment.Center, FontWeigth.Bold, 15),
                new RawPrintLine(null, PrintAlignment.Right, FontWeigth.XLarge, 0, true)
            }));

            Assert.Equal("\u001Ba\u0000\u001B!\u0000a\n\u001Ba\u0001\u001B!\bb\n\u001BJ\u000F\u001Ba\u0002\u001B!8\n\u001DVB\u0000", roll);
        }

        [Fact]
        public void APrinterCupsDoesNotKnowRaisesAnErrorNamingItAndTheReason()
        {
            var error = Assert.Throws<InvalidOperationException>(() => new ImpresionRollo().PrintTest("NoExiste"));
            // The message must name the queue and then, after ": ", give a non-blank reason.
            Assert.Matches("NoExiste.*: \\S", error.Message);
        }
    }
}
