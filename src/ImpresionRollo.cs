/*
 * Builds receipt-roll printouts for invoices, product-exchange tickets, card payment vouchers,
 * delivery notes and a test page, and sends them to a named printer as raw output. Each public
 * print method collects formatted RawPrintLine entries into one list, passing it through private
 * section builders in a fixed top-to-bottom order, then hands the whole list to
 * RawPrinterHelper.PrintLines in one call. Printer command strings are sent directly with
 * SendStringToPrinter, outside that list, so where they are sent relative to PrintLines decides
 * where they take effect. Column layouts rely on String.Format alignment, which pads short values
 * but never truncates long ones.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using System.Drawing.Printing;
using System.Drawing.Imaging;

namespace MileLio.Imprimibles
{
    /// <summary>
    /// Roll printer implementation of Imprimible; all helpers are static and the class declares no
    /// fields, so calls share no state beyond the printer itself.
    /// </summary>
    public class ImpresionRollo : Imprimible
    {
        public ImpresionRollo() : base() { }

        public override long GetImprimibleID()
        {
            return 1;
        }

        public override String GetDisplayName()
        {
            return "Impresion en Rollo";
        }

        /// <summary>
        /// Reports false, matching PrintFactura below, which returns null instead of a
        /// RetornoPrintFactura.
        /// </summary>
        public override bool PrintFacturaRetornaNroFactura
        {
            get
            {
                return false;
            }
        }

        #region Static Utils

        /// <summary>
        /// Sends REINICIAR_Y_ESPANOL, SELECT_RECEIPT_AND_JOURNAL and PARALLEL_PRINTING_ON as three
        /// separate writes in that order; they go straight to the printer and are not part of any
        /// RawPrintLine list, so callers invoke this before PrintLines.
        /// </summary>
        private static void PrinterInitialize(String printerName)
        {
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.REINICIAR_Y_ESPANOL);
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.SELECT_RECEIPT_AND_JOURNAL);
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.PARALLEL_PRINTING_ON);
        }

        /// <summary>
        /// Sends FEED_AND_TOTAL_CUT and then REINICIAR_Y_ESPANOL, the same command
        /// PrinterInitialize sends first; callers invoke it after PrintLines so the cut falls below
        /// the printed content.
        /// </summary>
        private static void PrinterCutAndReset(String printerName)
        {
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.FEED_AND_TOTAL_CUT);
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.REINICIAR_Y_ESPANOL);
        }

        #endregion

        #region Public Printables


        /// <summary>
        /// Imprime Factura
        /// </summary>
        public override RetornoPrintFactura PrintFactura(IFactura factura, int numeroVia, String textoVia,
            List<String> footer, long nroPos,
            ParametrosAccesoImpresora accesoAImpresora)
        {
            // Sections are appended in paper order: header, item lines, totals, payment methods,
            // footer; reordering these calls reorders the printout. Apart from the raw commands
            // sent by PrinterInitialize and inside the footer builder, nothing reaches the printer
            // until PrintLines runs.
            List<RawPrintLine> lines = new List<RawPrintLine>();
            String printerName = accesoAImpresora.PrinterName;

            // Runs before the list is printed so the setup commands precede the whole invoice.
            PrinterInitialize(printerName);

            PrintFacturaHeader(factura, printerName, ref lines);
            PrintFacturaLineas(factura, printerName, ref lines);
            PrintFacturaTotals(factura, printerName, ref lines);
            PrintFacturaMediosPago(factura, printerName, ref lines);

            ///foot page
            PrintFacturaFooter(factura, printerName, footer, ref lines);

            // Single raw print of the accumulated list; the section builders only append to it and
            // none replaces the list object despite the ref parameters.
            RawPrinterHelper.PrintLines(printerName, lines);

            PrinterCutAndReset(printerName);

            // Returns null, consistent with PrintFacturaRetornaNroFactura being false for this
            // printer.
            return null;
        }

        /// <summary>
        /// Adds the store block (branch name in XLarge, address, company, tax id, phones), the
        /// document date and type, then labelled two-column rows for till, cashier, seller, buyer
        /// tax id and customer, ending with a blank line.
        /// </summary>
        private static void PrintFacturaHeader(IFactura factura, String printerName, ref List<RawPrintLine> lines)
        {
            lines.Add(new RawPrintLine(factura.SucursalNombre, PrintAlignment.Center, FontWeigth.XLarge, 5));
            lines.Add(new RawPrintLine(factura.SucursalDireccion, PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(factura.EmpresaNombre, PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(StringUtils.FormatString("R.U.T. {0}", factura.NroRegImpositivoSucursal), PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(StringUtils.FormatString("Tel: {0}", factura.SucursalTelefonos), PrintAlignment.Center, FontWeigth.Normal, 0));
            // The d/M pattern drops leading zeros, so day 5 of month 3 prints as 5/3 rather than
            // 05/03; the time keeps two digits per field in 24-hour form.
            lines.Add(new RawPrintLine(String.Format("{0:d/M/yyyy HH:mm:ss}", factura.FechaDocumento), PrintAlignment.Center, FontWeigth.Bold, 0));
            lines.Add(new RawPrintLine("", PrintAlignment.Center, FontWeigth.Normal, 0)); //blanco
            lines.Add(new RawPrintLine(factura.TipoDocumentoNombre, PrintAlignment.Center, FontWeigth.Bold, 0));

            String strLine;

            // Each of these rows is 9+10+10+10 = 39 characters when every value fits: label left
            // in 9, first value left in 10, second label and value right-aligned in 10 each. A
            // value longer than its field, such as a cashier name over 10 characters, is not cut
            // and pushes the rest of the row to the right.
            strLine = String.Format("{0,-9}{1,-10}{2,10}{3,10}", "Caja:", factura.POSNumero, "Nro:", factura.SerieYNroInterno);
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 0));

            strLine = String.Format("{0,-9}{1,-10}{2,10}{3,10}", "Cajero:", factura.CajeroNombre, "Rollo:", factura.SerieYNroPreimpreso);
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 0));

            strLine = String.Format("{0,-9}{1,-10}{2,10}{3,10}", "Vendedor:", factura.VendedorNombreUsuario, "Ref:", factura.Referencia);
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 0));

            // The buyer tax id row appears only when NumRegImpositivo is non-empty; the two
            // trailing empty arguments just pad it to 15+12+3+9 = 39 characters like the rows
            // above.
            if (!String.IsNullOrEmpty(factura.NumRegImpositivo))
            {
                strLine = String.Format("{0,-15}{1,-12}{2,3}{3,9}", "RUT COMPRADOR: ", factura.NumRegImpositivo, "", "");
                lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            // The two empty trailing fields add 20 spaces after the customer text, which itself
            // gets at least 10 characters and is never cut.
            strLine = String.Format("{0,-9}{1,-10}{2,10}{3,10}", "Cliente: ", factura.ClienteString, "", "");
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 0));

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
        }

        /// <summary>
        /// Prints a bold column header, then two lines per invoice line: a data row with quantity,
        /// code, discount and total, followed by the item name on its own line.
        /// </summary>
        private static void PrintFacturaLineas(IFactura factura, String printerName, ref List<RawPrintLine> lines)
        {
            var strLine = String.Format("{0,-4}{1,-15}{2,4}{3,10}", "Uds", "Art", "Dto%", "   Total");
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Bold, 0));

            // Lines are printed in the order LineasReales yields them; an empty collection leaves
            // just the header and the closing blank line.
            foreach (IFacturaLinea linea in factura.LineasReales)
            {
                String codigoArticulo;
                String nombreArticulo;

                // Voucher payment lines have no SKU, so the code column shows CANC. plus the
                // ValeID property read by reflection from the line's runtime type; that type must
                // expose a public ValeID property, since GetProperty returns null otherwise and
                // GetValue would then throw.
                if (linea.IsValeMedioPago)
                {
                    codigoArticulo = StringUtils.FormatString("CANC. {0}", linea.GetType().GetProperty("ValeID").GetValue(linea, null));
                    nombreArticulo = "PAGO CON VALE";
                }
                else
                {
                    codigoArticulo = StringUtils.TrimOrEmpty(linea.CodigoSKU);
                    // Names over 36 characters keep only their first 36, e.g. a 50-character name
                    // loses its last 14; NombreProducto must not be null here.
                    nombreArticulo = (linea.NombreProducto.Length > 36 ? linea.NombreProducto.Substring(0, 36) : linea.NombreProducto);
                }

                // Row widths are 4+18+6+12 = 40. The discount column is filled only when
                // DescuentoUsuarioYPromoReglas > 0, with two decimals and a trailing space, e.g.
                // 12.5 gives "12.50 " (exactly 6 characters); zero or negative leaves it blank.
                // The total uses 0,0.00, which groups thousands and keeps at least two integer
                // digits, e.g. 1234.5 gives 1,234.50 and 5 gives 05.00, with separators from the
                // current culture.
                strLine = String.Format("{0,-4}{1,-18}{2,6}{3,12}", linea.Cantidad, codigoArticulo, (linea.DescuentoUsuarioYPromoReglas > 0 ? String.Format("{0:0.00} ", linea.DescuentoUsuarioYPromoReglas) : ""), String.Format("{0:0,0.00}", linea.TotalLinea));
                lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 0)); //linea 1

                lines.Add(new RawPrintLine(nombreArticulo, PrintAlignment.Left, FontWeigth.Normal, 15)); //linea 2
            }

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 15));
        }

        /// <summary>
        /// Builds a two-column totals block (net and tax on the left; discount, subtotal and
        /// rounding on the right) and then the large final total.
        /// </summary>
        private static void PrintFacturaTotals(IFactura factura, String printerName, ref List<RawPrintLine> lines)
        {
            var strLine = "";
            string descuento;
            string monedaSimbDescuento = factura.MonedaSimbolo;

            if ((factura.HasValeAutoGenerado || factura.HasMedioPagoVale) && factura.DescuentoTotalPorcentaje > 0)
            {
                descuento = String.Format("{0:0,0.00}", factura.Monto - factura.TotalNeto);
            }
            else
            {
                descuento = StringUtils.FormatString("{0:0,0.00} %", factura.DescuentoTotalPorcentaje);
                monedaSimbDescuento = "";
            }

            // All three rows share widths 4+4+7+3+9+3+9 = 39 so the right-hand labels line up; an
            // amount longer than its field, such as 10,000.00 in the 7-wide net column, shifts the
            // later columns of that row.
            strLine = String.Format("{0,-4}{1,4}{2,7}{3,3}{4,-9}{5,-3}{6,9}", "Neto", factura.MonedaSimbolo, String.Format("{0:0,0.00}", factura.TotalNeto), "", "Descuento", monedaSimbDescuento, descuento);
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Right, FontWeigth.Normal, 0));

            strLine = String.Format("{0,-4}{1,4}{2,7}{3,3}{4,-9}{5,-3}{6,9}", "IVA", factura.MonedaSimbolo, String.Format("{0:0,0.00}", factura.TotalImpuestos), "", "Subtotal", factura.MonedaSimbolo, String.Format("{0:0,0.00}", factura.Monto));
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Right, FontWeigth.Normal, 0));

            // The left columns are left blank so Redondeo lines up under Descuento and Subtotal.
            strLine = String.Format("{0,-4}{1,4}{2,7}{3,3}{4,-9}{5,-3}{6,9}", "", "", "", "", "Redondeo", factura.MonedaSimbolo, String.Format("{0:0,0.00}", factura.Redondeo));
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Right, FontWeigth.Normal, 0));

            // TOTAL plus the symbol is left-aligned in 12 and the amount right-aligned in 10, a
            // 22-character row printed XLarge and right-aligned.
            strLine = String.Format("{0,-12}{1,10}", "TOTAL " + factura.MonedaSimbolo, String.Format("{0:0,0.00}", factura.TotalFinalIVAIncl));
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Right, FontWeigth.XLarge, 0));
        }

        /// <summary>
        /// Lists every payment in IFacturaMediosPagoSinVales, one line each; the Pagos title is
        /// added only when there is at least one payment, while the closing blank line is always
        /// added.
        /// </summary>
        private static void PrintFacturaMediosPago(IFactura factura, String printerName, ref List<RawPrintLine> lines)
        {
            if (factura.IFacturaMediosPagoSinVales.Count > 0)
                lines.Add(new RawPrintLine("Pagos", PrintAlignment.Left, FontWeigth.Bold, 0));

            foreach (IFacturaMedioPago fp in factura.IFacturaMediosPagoSinVales)
            {
                String descMedioPago = "";

                // Chooses the payment text: CUENTA_CORRIENTE_CLIENTE uses only TipoMedioPagoDesc;
                // PAGO_CUENTA_CORRIENTE_SIND, TARJETA_DE_CREDITO and CUPON_PRODUCTO use only
                // Descripcion; NOTA_DE_CREDITO and every other type join both with a space.
                switch (fp.TipoMPago)
                {
                    case TipoMPago.CUENTA_CORRIENTE_CLIENTE:
                        descMedioPago = fp.TipoMedioPagoDesc;
                        break;
                    case TipoMPago.PAGO_CUENTA_CORRIENTE_SIND:
                        descMedioPago = fp.Descripcion;
                        break;
                    case TipoMPago.NOTA_DE_CREDITO:
                        descMedioPago = fp.TipoMedioPagoDesc + " " + fp.Descripcion;
                        break;
                    case TipoMPago.TARJETA_DE_CREDITO:
                        descMedioPago = fp.Descripcion;
                        break;
                    case TipoMPago.CUPON_PRODUCTO:
                        descMedioPago = fp.Descripcion;
                        break;
                    default:
                        descMedioPago = fp.TipoMedioPagoDesc + " " + fp.Descripcion;
                        break;
                }

                // Example: description Contado, symbol $ and amount 1500 give "Contado $ 1,500.00"
                // under a culture with comma grouping; there is no column padding, so long
                // descriptions are not cut.
                lines.Add(new RawPrintLine(String.Format("{0} {1} {2:0,0.00}", descMedioPago, fp.MonedaSimbolo, fp.Monto), PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
        }

        /// <summary>
        /// Appends a card-payment detail block: description, amount, card number, holder,
        /// authorization, batch and ticket number. The holder line is added only when
        /// isBoucherPrint is true; the authorization is labelled ONLINE only when
        /// TarjetaCreditoAutorizacionExterna is exactly true, and anything else prints OFFLINE.
        /// </summary>
        private static void PrintFacturaMedioPagoTarjetaCredito(String printerName, IFacturaMedioPago fp, Boolean isBoucherPrint, ref List<RawPrintLine> lines)
        {
            lines.Add(new RawPrintLine(fp.Descripcion, PrintAlignment.Left, FontWeigth.Normal, 0));

            lines.Add(new RawPrintLine(String.Format("Importe:      {0} {1:0,0.00}", fp.MonedaSimbolo, fp.Monto), PrintAlignment.Left, FontWeigth.Normal, 0));

            lines.Add(new RawPrintLine(String.Format("Tarjeta:      {0}", fp.NroTarjetaCredito), PrintAlignment.Left, FontWeigth.Normal, 0));

            if (isBoucherPrint)
                lines.Add(new RawPrintLine(String.Format("Titular:      {0}", fp.TitularTarjeta), PrintAlignment.Left, FontWeigth.Normal, 0));

            lines.Add(new RawPrintLine(String.Format("Autorizacion: {0} - {1}", fp.NroAutorizacion, (fp.TarjetaCreditoAutorizacionExterna == true ? "ONLINE" : "OFFLINE")), PrintAlignment.Left, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(String.Format("Lote:         {0}", fp.Lote), PrintAlignment.Left, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(String.Format("Nro. Ticket:  {0}", fp.NumeroTicket), PrintAlignment.Left, FontWeigth.Normal, 0));
        }

        private static void PrintFacturaFooter(IFactura factura, String printerName, List<String> footer, ref List<RawPrintLine> lines)
        {
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.FUENTE_NEGRITA);

            // The message is skipped when null, empty or only whitespace.
            if (!StringUtils.IsNullOrWhiteSpace(factura.Mensaje))
                lines.Add(new RawPrintLine(factura.Mensaje, PrintAlignment.Left, FontWeigth.Normal, 15));

            // A null or empty footer adds nothing; otherwise its lines print centered and bold in
            // their given order.
            if (footer != null && footer.Count > 0)
                foreach (String line in footer)
                    lines.Add(new RawPrintLine(line, PrintAlignment.Center, FontWeigth.Bold, 0));

            // Both voucher blocks share one layout (dashed guide, title, value, reference, blank
            // line) and both are printed when both flags are set.
            if (factura.HasValeAutoGenerado)
            {
                lines.Add(new RawPrintLine("_ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _", PrintAlignment.Center, FontWeigth.Normal, 15));
                lines.Add(new RawPrintLine("- VALE -", PrintAlignment.Center, FontWeigth.Bold, 15));
                lines.Add(new RawPrintLine(StringUtils.FormatString("Valor: {0} {1:0,0.00}", factura.ValeAutogeneradoSimboloMoneda, factura.ValeAutogeneradoMonto), PrintAlignment.Left, FontWeigth.Bold, 0));
                lines.Add(new RawPrintLine("Referencia: " + factura.ValeAutogeneradoID, PrintAlignment.Left, FontWeigth.Bold, 0));
                lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            if (factura.HasValeVendido)
            {
                lines.Add(new RawPrintLine("_ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _ _", PrintAlignment.Center, FontWeigth.Normal, 15));
                lines.Add(new RawPrintLine("- VALE -", PrintAlignment.Center, FontWeigth.Bold, 15));
                lines.Add(new RawPrintLine(StringUtils.FormatString("Valor: {0} {1:0,0.00}", factura.ValeVendidoSimboloMoneda, factura.ValeVendidoMonto), PrintAlignment.Left, FontWeigth.Bold, 0));
                lines.Add(new RawPrintLine("Referencia: " + factura.ValeVendidoID, PrintAlignment.Left, FontWeigth.Bold, 0));
                lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            if (factura.HasTarjetaFidelizacion)
            {
                // The embedded \n places a line break inside this single RawPrintLine's text.
                // Points use #,0.##, which groups thousands and shows decimals only when present,
                // e.g. 1500 prints 1,500 and 12.5 prints 12.5.
                lines.Add(new RawPrintLine(StringUtils.FormatString("Saldo de su tarjeta\n{0}: {1:#,0.##}", factura.TarjetaFidelizacionNombre, factura.TarjetaFidelizacionPuntos), PrintAlignment.Left, FontWeigth.Normal, 15));
            }
        }

        /// <summary>
        /// Sends centered alignment and bold double-height font, prints REIMPRESION, then restores
        /// normal font and left alignment so later output does not stay in the banner style. Unlike
        /// the list-based builders, it writes straight to the printer.
        /// </summary>
        private static void PrintReimpresion(String printerName)
        {
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.IMPRESION_CENTRADO);
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.FUENTE_NEGRITA_DOBLE_ALTO);
            RawPrinterHelper.SendLineToPrinter(printerName, "REIMPRESION");
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.FUENTE_NORMAL);
            RawPrinterHelper.SendStringToPrinter(printerName, RawPrinterHelper.IMPRESION_IZQUIERDA);
        }

        /// <summary>
        /// Imprime Ticket Cambio de Producto
        /// </summary>
        /// <param name="header">Parameter tickets header, usually a "Post Venta" Banner</param>
        /// <param name="footer">Parameter ticket footer, can be an add announce</param>
        public override void PrintTicketCambio(IFactura factura, List<IFacturaLinea> lineasFactura, 
            List<String> header, List<String> footer,
            ParametrosAccesoImpresora accesoAImpresora, String numeroTicket)
        {
            // The exchange ticket is built entirely in this list and printed with one PrintLines
            // call followed by PrinterCutAndReset; PrinterInitialize is not called here.
            List<RawPrintLine> lines = new List<RawPrintLine>();

            //Post Venta Header
            if (header != null)
                foreach (String hdr in header)
                    lines.Add(new RawPrintLine(hdr, PrintAlignment.Center, FontWeigth.Bold, 20));

            //Genuine Header
            lines.Add(new RawPrintLine("TICKET DE CAMBIO", PrintAlignment.Center, FontWeigth.XLarge, 0));
            // SucursalNombre, SucursalDireccion and TipoDocumentoNombre are upper-cased with
            // ToUpper, so each must be non-null.
            lines.Add(new RawPrintLine(factura.SucursalNombre.ToUpper(), PrintAlignment.Center, FontWeigth.Bold, 0));
            lines.Add(new RawPrintLine(factura.SucursalDireccion.ToUpper(), PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine("TEL: " + factura.SucursalTelefonos, PrintAlignment.Center, FontWeigth.Normal, 30));
            // The date is the moment of printing (DateTime.Now), not the invoice date, with
            // zero-padded day and month.
            lines.Add(new RawPrintLine(StringUtils.FormatString("FECHA: {0:dd/MM/yyyy HH:mm}", DateTime.Now), PrintAlignment.Left, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(StringUtils.FormatString("FACTURA REF: {0}", factura.Referencia), PrintAlignment.Left, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(StringUtils.FormatString("{0} {1}", factura.TipoDocumentoNombre.ToUpper(), factura.SerieYNroInterno), PrintAlignment.Left, FontWeigth.Normal, 10));
            // numeroTicket must be non-null because ToUpper is called on it.
            lines.Add(new RawPrintLine(StringUtils.FormatString("Nro Ticket: {0}", numeroTicket.ToUpper()), PrintAlignment.Left, FontWeigth.Normal, 10));
            // CANT padded to 5 characters lines up with each row below: one leading space plus the
            // quantity padded to 4.
            lines.Add(new RawPrintLine("CANT".PadRight(5) + "PRODUCTO", PrintAlignment.Left, FontWeigth.Normal, 5));

            // Only the caller-supplied lineasFactura are printed, not the invoice's own line
            // collection.
            foreach (IFacturaLinea linea in lineasFactura)
            {
                if (linea.Cantidad <= 0) //mostrar solo si la cantidad es positiva para no ser engañados por devoluciones en boleta.
                    continue;

                // Example: quantity 2 and text ABC give " 2   ABC". The row is cut to 40
                // characters, leaving 35 for the text when the quantity fits in 4; PadRight never
                // shortens, so a longer quantity takes more of the 40.
                String prodRow = (" " + linea.Cantidad.ToString().PadRight(4) + linea.TextoLinea);
                if (prodRow.Length > 40)
                    prodRow = prodRow.Substring(0, 40);
                lines.Add(new RawPrintLine(prodRow, PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 10));

            //genuine footer
            lines.Add(new RawPrintLine("PRESENTAR ESTE COMPROBANTE PARA CAMBIOS", PrintAlignment.Left, FontWeigth.Normal, 0));
            // The invoice message is repeated here centered in XLarge when it has visible text.
            if (!StringUtils.IsNullOrWhiteSpace(factura.Mensaje))
                lines.Add(new RawPrintLine(factura.Mensaje, PrintAlignment.Center, FontWeigth.XLarge, 0));

            // Each footer string is printed centered and bold in order; a null footer adds
            // nothing.
            if (footer != null)
                foreach (String link in footer)
                    lines.Add(new RawPrintLine(link, PrintAlignment.Center, FontWeigth.Bold, 0));

            RawPrinterHelper.PrintLines(accesoAImpresora.PrinterName, lines);

            PrinterCutAndReset(accesoAImpresora.PrinterName);
        }

        /// <summary>
        /// Prints the voucher twice in one list: a merchant copy with ID, phone and signature area
        /// ending in ORIGINAL COMERCIO, then a customer copy ending in COPIA CLIENTE. Only
        /// PrintLines is called; this method sends no setup or cut commands.
        /// </summary>
        public override void PrintVoucherTC(IFactura factura, IFacturaMedioPagoTC medioPago, ParametrosAccesoImpresora accesoAImpresora)
        {
            List<RawPrintLine> lines = new List<RawPrintLine>();

            String transaccion = "Transacción - ";
            String operacion, nroOperacion;
            // The transaction label is built step by step: OFF Line only when manual authorization
            // is exactly true, otherwise ON Line, then " - Manual" when manual reading is exactly
            // true, e.g. "Transacción - OFF Line - Manual".
            if (medioPago.TarjetaCreditoAutorizacionManual == true)
                transaccion += "OFF Line";
            else
                transaccion += "ON Line";

            if (medioPago.TarjetaCreditoLecturaManual == true)
                transaccion += " - Manual";

            operacion = "";
            // The operation title starts with Anulación for a refund and Venta otherwise, followed
            // by the card name and the label TipoTarjetaLabelConverter returns for the card type;
            // the converter receives only the value, with null for its other three arguments.
            if (medioPago.TarjetaCreditoEsDevolucion == true)
                operacion = StringUtils.FormatString("Anulación {0} {1}", medioPago.TarjetaCreditoNombre, new TipoTarjetaLabelConverter().Convert(medioPago.TarjetaCreditoTipoTarjeta, null, null, null));
            else
                operacion = StringUtils.FormatString("Venta {0} {1}", medioPago.TarjetaCreditoNombre, new TipoTarjetaLabelConverter().Convert(medioPago.TarjetaCreditoTipoTarjeta, null, null, null));

            // Uses the transaction document when it has visible text, otherwise falls back to the
            // invoice reference.
            nroOperacion = String.IsNullOrWhiteSpace(medioPago.TarjetaCreditoDocTransact) ?
                String.Format("{0}", factura.Referencia) : medioPago.TarjetaCreditoDocTransact;

            // Both copies are built from the same transaccion, operacion and nroOperacion strings
            // computed above.
            PrintVoucherData(factura, medioPago, lines, transaccion, operacion, nroOperacion);

            // The debt acknowledgement text is added only for CREDITO cards, once in each copy.
            if (medioPago.TarjetaCreditoTipoTarjeta == TipoTarjeta.CREDITO)
                lines.Add(new RawPrintLine("Conforme por la cantidad indicada que debo y pagaré al portador del presente contra su presentación.", PrintAlignment.Left, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 35));
            // The customer's ID document number is printed above the signature area only when it
            // has visible text.
            if (!StringUtils.IsNullOrWhiteSpace(medioPago.NroDocumentoIdentidadCliente))
                lines.Add(new RawPrintLine(medioPago.NroDocumentoIdentidadCliente, PrintAlignment.Center, FontWeigth.Normal, 0));

            // Only an explicit false for TarjetaCreditoEsDebito produces the ID, phone and
            // signature lines; otherwise the no-signature notice is printed.
            if (medioPago.TarjetaCreditoEsDebito == false)
            {
                lines.Add(new RawPrintLine("________________________________________", PrintAlignment.Center, FontWeigth.Normal, 0));
                lines.Add(new RawPrintLine("Cédula de Identidad", PrintAlignment.Center, FontWeigth.Normal, 35));
                lines.Add(new RawPrintLine("________________________________________", PrintAlignment.Center, FontWeigth.Normal, 0));
                lines.Add(new RawPrintLine("Teléfono", PrintAlignment.Center, FontWeigth.Normal, 90));
                lines.Add(new RawPrintLine("________________________________________", PrintAlignment.Center, FontWeigth.Normal, 0));
                lines.Add(new RawPrintLine(StringUtils.FormatString("Firma {0}", medioPago.TitularTarjeta), PrintAlignment.Center, FontWeigth.Normal, 15));
            }
            else
            {
                lines.Add(new RawPrintLine("*** No Requiere Firma de Cliente ***", PrintAlignment.Center, FontWeigth.Normal, 35));
            }

            lines.Add(new RawPrintLine("*** ORIGINAL COMERCIO ***", PrintAlignment.Center, FontWeigth.Normal, 0, true));
            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 15));

            // Second copy for the customer: the same data block, without the ID document,
            // signature area or no-signature notice.
            PrintVoucherData(factura, medioPago, lines, transaccion, operacion, nroOperacion);

            if (medioPago.TarjetaCreditoTipoTarjeta == TipoTarjeta.CREDITO)
                lines.Add(new RawPrintLine("Conforme por la cantidad indicada que debo y pagaré al portador del presente contra su presentación.", PrintAlignment.Left, FontWeigth.Normal, 0));

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 15));
            lines.Add(new RawPrintLine("*** COPIA CLIENTE ***", PrintAlignment.Center, FontWeigth.Normal, 0, true));

            RawPrinterHelper.PrintLines(accesoAImpresora.PrinterName, lines);
        }

        /// <summary>
        /// Appends the data block shared by both voucher copies: operation title, store details,
        /// payment time and transaction mode, merchant and card rows, amounts and optional tax
        /// refund text.
        /// </summary>
        private static void PrintVoucherData(IFactura factura, IFacturaMedioPagoTC medioPago, 
            List<RawPrintLine> lines, String transaccion, String operacion, String nroOperacion)
        {
            lines.Add(new RawPrintLine(operacion, PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(factura.SucursalNombre, PrintAlignment.Center, FontWeigth.XLarge, 5));
            lines.Add(new RawPrintLine(factura.SucursalDireccion, PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(factura.EmpresaNombre, PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(StringUtils.FormatString("R.U.T. {0}", factura.NroRegImpositivoSucursal), PrintAlignment.Center, FontWeigth.Normal, 0));
            lines.Add(new RawPrintLine(StringUtils.FormatString("Tel: {0}", factura.SucursalTelefonos), PrintAlignment.Center, FontWeigth.Normal, 0));
            // Uses the payment's FechaCreacion rather than the invoice date, with two spaces
            // between date and time.
            lines.Add(new RawPrintLine(StringUtils.FormatString("{0:dd/MM/yyyy  HH:mm:ss}", medioPago.FechaCreacion), PrintAlignment.Center, FontWeigth.Normal, 20));
            lines.Add(new RawPrintLine(transaccion, PrintAlignment.Center, FontWeigth.Normal, 10));

            // Rows in this format are 10+18+6+6 = 40 characters; a value longer than its field
            // widens the row.
            String rowFormat = "{0,-10}{1,-18}{2,-6}{3,6}";
            String row = String.Format(rowFormat, "Comercio: ", medioPago.TarjetaCreditoCodComercio, "Term:", medioPago.TarjetaCreditoIDTerminal);
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            // A ticket number of exactly "0" prints as --- instead of the zero.
            row = String.Format(rowFormat, "Ticket: ", medioPago.NumeroTicket == "0" ? "---" : medioPago.NumeroTicket, "Lote:", medioPago.Lote);
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            // Twelve asterisks are prefixed to whatever NroTarjetaCredito holds, e.g. 1234 prints
            // ************1234, which is 16 characters in an 18-wide field.
            row = String.Format(rowFormat, "Tarjeta: ", "************" + medioPago.NroTarjetaCredito, "Vto.:", medioPago.TarjetaCreditoVencimiento);
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            row = String.Format("{0,-10}{1,-30}", "Titular: ", medioPago.TitularTarjeta);
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            // Widths here are 15+13+6+6 = 40, keeping the same total as the rows above.
            row = String.Format("{0,-15}{1,-13}{2,-6}{3,6}", "Plan / Cuotas: ", medioPago.TarjetaCreditoCuotas, "Aut:", medioPago.NroAutorizacion);
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            // The account type column is left empty when TarjetaCreditoTipoCuenta is blank.
            row = String.Format("{0,-15}{1,-13}{2,-12}", "Operación: ", nroOperacion, StringUtils.IsNullOrWhiteSpace(medioPago.TarjetaCreditoTipoCuenta) ? "" : medioPago.TarjetaCreditoTipoCuenta);
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
            String dgi = StringUtils.FormatString("DGI: {0}", medioPago.TarjetaCreditoNroDGI);
            lines.Add(new RawPrintLine(dgi, PrintAlignment.Left, FontWeigth.Normal, 0));

            // Amount rows right-align the label in 20, the symbol in 5 and the amount in 10, for
            // 35 characters.
            String rowImporte = "{0,20}{1,5}{2,10}";

            // The gross amount and refund lines appear only when TarjetaCreditoMontoReintegroImp
            // has a non-zero value; the refund is shown negated under its own label. Example:
            // Monto 1000 and refund 30 print Importe 1,000.00, the refund as -30.00 and Total a
            // Pagar 970.00.
            if (medioPago.TarjetaCreditoMontoReintegroImp != null && medioPago.TarjetaCreditoMontoReintegroImp != 0)
            {
                row = String.Format(rowImporte, "Importe:", medioPago.MonedaSimbolo, StringUtils.FormatString(" {0:0,0.00}", medioPago.Monto));
                lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

                row = String.Format(rowImporte, medioPago.TarjetaCreditoTextoReintegroImp + ":", medioPago.MonedaSimbolo, StringUtils.FormatString(" -{0:0,0.00}", medioPago.TarjetaCreditoMontoReintegroImp ?? 0));
                lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            // A null refund counts as zero, so the total then equals Monto.
            row = String.Format(rowImporte, "Total a Pagar:", medioPago.MonedaSimbolo, StringUtils.FormatString(" {0:0,0.00}", medioPago.Monto - (medioPago.TarjetaCreditoMontoReintegroImp ?? 0)));
            lines.Add(new RawPrintLine(row, PrintAlignment.Left, FontWeigth.Normal, 0));

            // TarjetaCreditoDevIVATexto is split on '|' and each piece becomes its own line
            // centered in 40 characters, e.g. "A|B" gives two lines; empty pieces from doubled
            // separators still add a line each.
            if (!StringUtils.IsNullOrWhiteSpace(medioPago.TarjetaCreditoDevIVATexto))
            {
                lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
                String[] tokens = medioPago.TarjetaCreditoDevIVATexto.Split('|');

                foreach (String tok in tokens)
                    lines.Add(new RawPrintLine(StringUtils.CenterWithSpaces(tok, 40), PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 0));
        }

        /// <summary>
        /// Uses the same frame as the invoice: initialize, append header, item lines and footer,
        /// print the list, then cut and reset.
        /// </summary>
        public override void PrintRemito(IRemito remito, int numeroVia, String textoVia, ParametrosAccesoImpresora accesoAImpresora)
        {
            List<RawPrintLine> lines = new List<RawPrintLine>();
            PrinterInitialize(accesoAImpresora.PrinterName);

            PrintRemitoHeader(remito, accesoAImpresora.PrinterName, ref lines);
            PrintRemitoLineas(remito, accesoAImpresora.PrinterName, ref lines);
            PrintRemitoFooter(remito, accesoAImpresora.PrinterName, ref lines);

            RawPrinterHelper.PrintLines(accesoAImpresora.PrinterName, lines);

            PrinterCutAndReset(accesoAImpresora.PrinterName);
        }

        /// <summary>
        /// Adds the origin branch in XLarge, document type, number and date in bold, two blank
        /// lines, the destination block, the address and a closing blank line.
        /// </summary>
        private static void PrintRemitoHeader(IRemito remito, String printerName, ref List<RawPrintLine> lines)
        {
            lines.Add(new RawPrintLine(remito.SucursalOrigen, PrintAlignment.Center, FontWeigth.XLarge, 5));
            lines.Add(new RawPrintLine(remito.TipoDocumentoNombre, PrintAlignment.Center, FontWeigth.Bold, 0));
            lines.Add(new RawPrintLine(remito.SerieYNroInterno, PrintAlignment.Center, FontWeigth.Bold, 0));
            lines.Add(new RawPrintLine(String.Format("{0:d/M/yyyy HH:mm:ss}", remito.FechaDocumento), PrintAlignment.Center, FontWeigth.Bold, 0));

            lines.Add(new RawPrintLine("", PrintAlignment.Center, FontWeigth.Normal, 0)); //blanco

            lines.Add(new RawPrintLine("", PrintAlignment.Center, FontWeigth.Normal, 0)); //blanco

            // When SucursalDestino has visible text the destination is that branch plus
            // DepositoDestino; otherwise it is the customer name, with company and RUT each added
            // only when it has visible text.
            if (!StringUtils.IsNullOrWhiteSpace(remito.SucursalDestino))
            {
                lines.Add(new RawPrintLine("DESTINO: " + remito.SucursalDestino, PrintAlignment.Left, FontWeigth.Bold, 0));
                lines.Add(new RawPrintLine(remito.DepositoDestino, PrintAlignment.Left, FontWeigth.Bold, 0));
            }
            else
            {
                lines.Add(new RawPrintLine("DESTINO: " + remito.ClienteNombre, PrintAlignment.Left, FontWeigth.Bold, 0));

                if (!StringUtils.IsNullOrWhiteSpace(remito.ClienteEmpresa))
                    lines.Add(new RawPrintLine(remito.ClienteEmpresa, PrintAlignment.Left, FontWeigth.Normal, 0));
                if (!StringUtils.IsNullOrWhiteSpace(remito.ClienteRUT))
                    lines.Add(new RawPrintLine("RUT: " + remito.ClienteRUT, PrintAlignment.Left, FontWeigth.Normal, 0));
            }

            // The address line is added in both destination cases.
            lines.Add(new RawPrintLine(remito.Direccion, PrintAlignment.Left, FontWeigth.Bold, 0));

            lines.Add(new RawPrintLine("", PrintAlignment.Center, FontWeigth.Normal, 0)); //blanco
        }

        /// <summary>
        /// Bold column header, then two lines per item: the product name, then SKU, size and
        /// quantity; a bold total count closes the table.
        /// </summary>
        private static void PrintRemitoLineas(IRemito remito, String printerName, ref List<RawPrintLine> lines)
        {
            String tableHeader = String.Format("{0,-20}{1,-8}{2,5}", "Producto", "Talle", "Cant.");
            lines.Add(new RawPrintLine(tableHeader, PrintAlignment.Left, FontWeigth.Bold, 0));

            String prod, strLine;
            foreach (IRemitoLinea linea in remito.Lineas)
            {
                prod = linea.Producto;
                // Second-line widths are 25+10+5 = 40; a longer SKU or size shifts the quantity
                // right.
                strLine = String.Format("{0,-25}{1,-10}{2,5}", linea.CodigoSKU, linea.Talle, linea.Cantidad);

                lines.Add(new RawPrintLine(prod, PrintAlignment.Left, FontWeigth.Normal, 0)); //linea 1
                lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Normal, 10)); //linea 2
            }

            // The total row prints CantidadTotalEnviada from the note itself rather than a sum of
            // the printed lines.
            strLine = String.Format("{0,-8}{1,-20}{2,5}", "", "Total Artículos:", remito.CantidadTotalEnviada);
            lines.Add(new RawPrintLine(strLine, PrintAlignment.Left, FontWeigth.Bold, 0));

            lines.Add(new RawPrintLine("", PrintAlignment.Left, FontWeigth.Normal, 15));
        }

        private static void PrintRemitoFooter(IRemito remito, String printerName, ref List<RawPrintLine> lines)
        {
            // The footer is only the note's Descripcion, printed as one left-aligned line.
            lines.Add(new RawPrintLine(remito.Descripcion, PrintAlignment.Left, FontWeigth.Normal, 0));
        }

        /// <summary>
        /// Minimal print cycle: setup commands, one centered line through PrintLines, then cut and
        /// reset.
        /// </summary>
        public override void PrintTest(string printerName)
        {
            List<RawPrintLine> lines = new List<RawPrintLine>();
            PrinterInitialize(printerName);
            lines.Add(new RawPrintLine("*** Prueba de Impresión mileLio ***", PrintAlignment.Center, FontWeigth.Normal, 0, true));
            RawPrinterHelper.PrintLines(printerName, lines);
            PrinterCutAndReset(printerName);
        }
        #endregion
    }
}
