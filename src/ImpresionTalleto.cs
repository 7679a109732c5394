/*
 * Prints IFactura and IRemito documents onto a preprinted 9 by 6 inch form through System.Drawing
 * printing, drawing each value into a fixed millimetre box offset by the configurable TopMargin
 * and LeftMargin. PrintFactura and PrintRemito each rebuild the boxes, store the document and copy
 * label, reset LineaSiguiente, recreate the fonts and a PrintDocument, then call Print, which
 * raises the matching PrintPage handler once per page. Every page gets the header and as many item
 * rows as fit above the totals area. LineaSiguiente carries the next row index from page to page,
 * and the footer is drawn only on the page where the rows run out. Change tickets and card
 * vouchers are handed to a new ImpresionRollo instead.
 */
using MileLio.Commons.Interfaces;
using MileLio.Commons.Utils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace MileLio.Imprimibles
{
    /// <summary>
    /// Fields are shared between a print call and the page handlers it triggers, and a later print
    /// call on the same instance disposes the fonts and PrintDocument that the earlier call
    /// created.
    /// </summary>
    public class ImpresionTalleto : Imprimible
    {
        /// <summary>
        /// Family used by all three fonts; PrintFont9 also sets the row pitch through FontHeight,
        /// so a different family or size changes how many item rows fit on a page.
        /// </summary>
        const string DRAFT_CONDENSED_TYPE = "Draft Condensed";

        /// <summary>
        /// Set by PrintFactura and read by the Factura page handlers, which run inside Print and so
        /// see the value of the current call.
        /// </summary>
        IFactura Factura;
        /// <summary>
        /// Set by PrintRemito and read only by the Remito page handlers; PrintRemito does not clear
        /// Factura, nor PrintFactura Remito.
        /// </summary>
        IRemito Remito;
        /// <summary>
        /// Both footers print these two values together as the VIA line at the bottom of the last
        /// page.
        /// </summary>
        string TextoVia;
        int NumeroVia;

        /// <summary>
        /// Recreated on each print call and disposed at the start of the next, so they stay valid
        /// for as long as Print raises the handlers. 8 pt is used for rows, note boxes and the VIA
        /// line, 9 pt for observations and totals, and 10 pt for the top boxes.
        /// </summary>
        Font PrintFont8;
        Font PrintFont9;
        Font PrintFont10;

        /// <summary>
        /// Kept so the next print call can dispose it; each call attaches its handler to a fresh
        /// instance, so handlers from earlier calls are not raised again.
        /// </summary>
        PrintDocument PrintDocument;
        /// <summary>
        /// Height of PrintFont9 in millimetres, measured again on every page once PageUnit is
        /// Millimeter; the row code truncates it to whole millimetres for both the row spacing and
        /// the row box height.
        /// </summary>
        float FontHeight;
        // The line that starts the next page's item rows.
        int LineaSiguiente;

        /// <summary>
        /// Layout boxes in millimetres, rebuilt by each print call from the current margins, so a
        /// margin change takes effect from the next print. Both print calls build the same boxes
        /// except the three header note boxes, whose positions and widths differ.
        /// </summary>
        RectangleF _RectangleRUT;
        RectangleF _RectangleCFinal;
        RectangleF _RectangleTipoDocumento;
        RectangleF _RectangleNumero;
        RectangleF _RectangleFecha;
        RectangleF _RectangleHora;
        RectangleF _RectangleHeaderNotas1;
        RectangleF _RectangleHeaderNotas2;
        RectangleF _RectangleHeaderNotas3;
        RectangleF _RectangleObservaciones;
        RectangleF _RectangleObservacionesDesc;
        RectangleF _RectangleVia;
        RectangleF _RectangleTotalSubtotal;
        RectangleF _RectangleTotalDescuento;
        RectangleF _RectangleTotalNeto;
        RectangleF _RectangleTotalIVA;
        RectangleF _RectangleTotalRedondeo;
        RectangleF _RectangleTotalTotal;

        /// <summary>
        /// One black brush shared by every DrawString call of this instance.
        /// </summary>
        SolidBrush FontColor = new SolidBrush(Color.Black);

        public ImpresionTalleto()
        {
        }

        public override long GetImprimibleID()
        {
            return 2;
        }

        public override string GetDisplayName()
        {
            return "Impresión Obberio's";
        }

        public override bool PrintFacturaRetornaNroFactura
        {
            get { return false; }
        }

        /// <summary>
        /// Millimetre offsets added to every box and row position; they stay zero until
        /// SetCustomizableProperties supplies parsable values.
        /// </summary>
        float LeftMargin = 0;
        float TopMargin = 0;

        /// <summary>
        /// Advertises the two margin settings under the exact names that SetCustomizableProperties
        /// matches on, both typed IntegerPositivo.
        /// </summary>
        public override List<System.Tuple<string, ImprimibleCustomPropertyType>> GetCustomizableProperties()
        {
            var properties = new List<System.Tuple<string, ImprimibleCustomPropertyType>>();
            properties.Add(new System.Tuple<string, ImprimibleCustomPropertyType>("TopMargin", ImprimibleCustomPropertyType.IntegerPositivo));
            properties.Add(new System.Tuple<string, ImprimibleCustomPropertyType>("LeftMargin", ImprimibleCustomPropertyType.IntegerPositivo));

            return properties;
        }

        /// <summary>
        /// Reads name and value pairs. A null list is ignored, names other than the two margins are
        /// skipped, and a value that does not parse as an int leaves the earlier margin unchanged.
        /// For example, ("TopMargin", "5") moves every box and row 5 mm down from the next print
        /// call on.
        /// </summary>
        public override void SetCustomizableProperties(List<System.Tuple<string, string>> properties)
        {
            if (properties != null)
            {
                int i;

                foreach (var item in properties)
                {
                    // A blank value keeps the current margin instead of resetting it, so an empty
                    // setting has no effect.
                    if (item.Item2 == null || item.Item2.IsNullOrWhiteSpace())
                        continue;

                    // Names are compared exactly and case-sensitively; i is only read in the
                    // branch whose TryParse has just succeeded.
                    if (item.Item1 == "TopMargin" && int.TryParse(item.Item2, out i))
                        TopMargin = i;
                    else if (item.Item1 == "LeftMargin" && int.TryParse(item.Item2, out i))
                        LeftMargin = i;
                }
            }
        }

        /// <summary>
        /// Prints factura on the printer named in accesoAImpresora. Box coordinates are millimetres
        /// from the top-left of the page plus the margins. For example, with TopMargin 5 and
        /// LeftMargin 2 the RUT box spans 43 to 103 mm across and 22 to 29 mm down. The boxes must
        /// be built before Print runs, because the handlers draw into them.
        /// </summary>
        public override RetornoPrintFactura PrintFactura(IFactura factura, int numeroVia, string textoVia,
            List<string> footer, long nroPos, ParametrosAccesoImpresora accesoAImpresora)
        {
            // RUT
            _RectangleRUT = new RectangleF(
                LeftMargin + 41,
                TopMargin + 17,
                60,
                7
            );
            // C - F
            _RectangleCFinal = new RectangleF(
                LeftMargin + 104,
                TopMargin + 17,
                10,
                7
            );
            // ||N|-|-|-|-|S||
            // 123-123123-123123
            _RectangleTipoDocumento = new RectangleF(
                LeftMargin + 115,
                TopMargin + 17,
                40,
                7
            );
            // Numeración
            _RectangleNumero = new RectangleF(
                LeftMargin + 156,
                TopMargin + 17,
                18,
                7
            );
            // Fecha
            _RectangleFecha = new RectangleF(
                LeftMargin + 137,
                TopMargin + 32,
                18,
                7
            );
            // Hora
            _RectangleHora = new RectangleF(
                LeftMargin + 156,
                TopMargin + 32,
                18,
                7
            );
            // Header Notas1
            _RectangleHeaderNotas1 = new RectangleF(
                LeftMargin + 4,
                TopMargin + 27,
                31,
                12
            );
            // Header Notas2
            _RectangleHeaderNotas2 = new RectangleF(
                LeftMargin + 35,
                TopMargin + 27,
                37,
                12
            );
            // Header Notas3
            _RectangleHeaderNotas3 = new RectangleF(
                LeftMargin + 74,
                TopMargin + 27,
                58,
                12
            );
            // Observaciones
            _RectangleObservaciones = new RectangleF(
                LeftMargin + 68.46f,
                TopMargin + 115,
                68.54f,
                16.23f
            );

            // Sits directly above the observations box, starting at TopMargin + 107, the same
            // height that item rows may not pass, so the discount line does not overlap the last
            // row on the final page.
            _RectangleObservacionesDesc = new RectangleF(
                LeftMargin + 68.46f,
                TopMargin + 107,
                68.54f,
                4.51f
            );
            // Total Subtotal
            _RectangleTotalSubtotal = new RectangleF(
                LeftMargin + 154,
                TopMargin + 115,
                20,
                4
            );
            // Total Descuento
            _RectangleTotalDescuento = new RectangleF(
                LeftMargin + 154,
                TopMargin + 119.5f,
                20,
                4
            );
            // Total Neto
            _RectangleTotalNeto = new RectangleF(
                LeftMargin + 154,
                TopMargin + 124,
                20,
                4
            );
            // Total IVA
            _RectangleTotalIVA = new RectangleF(
                LeftMargin + 154,
                TopMargin + 128,
                20,
                4
            );
            // Total Redondeo
            _RectangleTotalRedondeo = new RectangleF(
                LeftMargin + 154,
                TopMargin + 132.5f,
                20,
                4
            );
            // Total Final
            _RectangleTotalTotal = new RectangleF(
                LeftMargin + 154,
                TopMargin + 137,
                20,
                4
            );

            // VIAS
            _RectangleVia = new RectangleF(
                LeftMargin + 135,
                TopMargin + 141,
                90,
                8
            );

            // The page handlers read these fields while Print runs, so they must be assigned
            // before Print is called.
            Factura = factura;
            TextoVia = textoVia;
            NumeroVia = numeroVia;
            // Starts pagination at the first row again; a value left over from an earlier document
            // would make the first page skip rows.
            LineaSiguiente = 0;
            // The previous call's fonts and print document are released before they are replaced.
            PrintFont8?.Dispose();
            PrintFont9?.Dispose();
            PrintFont10?.Dispose();
            PrintDocument?.Dispose();
            // New instances replace the disposed ones and remain in use by the handlers until the
            // next print call disposes them.
            PrintFont8 = new Font(DRAFT_CONDENSED_TYPE, 8, System.Drawing.FontStyle.Regular);
            PrintFont9 = new Font(DRAFT_CONDENSED_TYPE, 9, System.Drawing.FontStyle.Regular);
            PrintFont10 = new Font(DRAFT_CONDENSED_TYPE, 10, System.Drawing.FontStyle.Regular);

            // A new PrintDocument per call, pointed at the configured printer name with zero
            // margins.
            PrintDocument = new PrintDocument();
            PrintDocument.PrinterSettings.PrinterName = accesoAImpresora.PrinterName;
            PrintDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            // 900 by 600 hundredths of an inch is about 228.6 by 152.4 mm. The VIA box ends at
            // TopMargin + 149 mm, so it still fits on the page while TopMargin stays under about
            // 3.4 mm.
            PrintDocument.DefaultPageSettings.PaperSize = new PaperSize("Talleto", 900, 600);
            // Print raises PrintPage once per page and keeps going while the handler sets
            // HasMorePages to true.
            PrintDocument.PrintPage += Factura_PrintPage;
            PrintDocument.Print();

            // Returns null, in line with PrintFacturaRetornaNroFactura reporting false.
            return null;
        }

        /// <summary>
        /// Runs once per page. Each page gets the header and then the rows that follow
        /// LineaSiguiente.
        /// </summary>
        void Factura_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            // PageUnit must be set before FontHeight is measured: GetHeight(Graphics) returns the
            // height in the graphics' current unit, so measuring first would give a number in
            // another unit and a different row count.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            FontHeight = PrintFont9.GetHeight(e.Graphics);
            PrintFacturaHeader(e.Graphics);
            PrintFacturaContent(e.Graphics);
            // Lines that did not fit go on the next page; the totals close the last one.
            e.HasMorePages = LineaSiguiente < Factura.LineasReales.Count;
            // With no rows at all, LineaSiguiente stays 0, so the first page ends here and also
            // carries the footer.
            if (!e.HasMorePages)
                PrintFacturaFooter(e.Graphics);
        }

        /// <summary>
        /// Draws the top boxes that every page repeats. When NumRegImpositivo is blank, a row of
        /// dashes fills the RUT box and an X is drawn in the _RectangleCFinal box next to it.
        /// Otherwise only the RUT value is printed and that second box stays empty.
        /// </summary>
        void PrintFacturaHeader(Graphics graphics)
        {
            // RUT
            if (Factura.NumRegImpositivo.IsNullOrWhiteSpace())
            {
                graphics.DrawString("--------------------------", PrintFont10, FontColor, _RectangleRUT,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Center
                    });

                // The X is drawn only in the blank-RUT case.
                graphics.DrawString("X", PrintFont10, FontColor, _RectangleCFinal,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Center
                    });
            }
            else
                graphics.DrawString(Factura.NumRegImpositivo, PrintFont10, FontColor, _RectangleRUT,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Center
                    });
            // Tipo de Documento
            graphics.DrawString(Factura.TipoDocumentoNombre, PrintFont10, FontColor, _RectangleTipoDocumento,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });

            // serie + numero
            graphics.DrawString(
                Factura.SerieYNroInterno,
                PrintFont10, FontColor, _RectangleNumero,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });
            // fecha
            graphics.DrawString(
                StringUtils.FormatString("{0:dd/MM/yy}", Factura.FechaDocumento),
                PrintFont10, FontColor, _RectangleFecha,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });
            // hora
            graphics.DrawString(
                StringUtils.FormatString("{0:HH:mm}", Factura.FechaDocumento),
                PrintFont10, FontColor, _RectangleHora,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });

            // Datos Header
            graphics.DrawString(StringUtils.FormatString(
                "Vendedor: {0}\nID: {1}",
                Factura.VendedorNombreUsuario,
                Factura.Referencia), 
                PrintFont8, FontColor, _RectangleHeaderNotas1,
                new StringFormat()
                {
                    LineAlignment = StringAlignment.Center
                }
            );
            // The note boxes do not set NoClip and are centred vertically, so two lines fit the 12
            // mm height and any text reaching past the box edge is clipped.
            graphics.DrawString(StringUtils.FormatString(
                "Forma Pago: {0}\nMoneda: {1}", 
                Factura.FormaPago, 
                Factura.MonedaNombre), 
                PrintFont8, FontColor, _RectangleHeaderNotas2,
                new StringFormat()
                {
                    LineAlignment = StringAlignment.Center
                }
            );
            // Picks one of four layouts for the third box: client and address on two lines, only
            // the one that is present with its label, or nothing when both are blank.
            if (!Factura.ClienteString.IsNullOrWhiteSpace() && !Factura.Direccion.IsNullOrWhiteSpace())
                graphics.DrawString(StringUtils.FormatString(
                    "Cliente: {0}\nDirección: {1}",
                    Factura.ClienteString,
                    Factura.Direccion),
                    PrintFont8, FontColor, _RectangleHeaderNotas3,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
            else if (!Factura.ClienteString.IsNullOrWhiteSpace())
                graphics.DrawString(StringUtils.FormatString(
                    "Cliente: {0}",
                    Factura.ClienteString),
                    PrintFont8, FontColor, _RectangleHeaderNotas3,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
            else if (!Factura.Direccion.IsNullOrWhiteSpace())
                graphics.DrawString(StringUtils.FormatString(
                    "Dirección: {0}",
                    Factura.Direccion),
                    PrintFont8, FontColor, _RectangleHeaderNotas3,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
        }

        /// <summary>
        /// Drawn once, on the last page. The Total Descuento box shows an amount, Monto minus
        /// TotalNeto, only when HasValeAutoGenerado or HasMedioPagoVale is set and
        /// DescuentoTotalPorcentaje is above zero. In every other case it shows the percentage, so
        /// 0 % is printed when there is no discount. For example, Monto 1000 and TotalNeto 900 with
        /// a vale print the 100 difference with the currency symbol.
        /// </summary>
        void PrintFacturaFooter(Graphics graphics)
        {
            // Observations are gathered in a fixed order: generated vale, sold vale and its
            // comments, Mensaje, Observaciones, and the card balance. Every piece except the card
            // balance ends in a newline.
            var obs = "";

            // The two vale flags are checked independently, so when both are set two vale notices
            // are printed, each with its own amount and reference.
            if (Factura.HasValeAutoGenerado)
                obs += StringUtils.FormatString("ATENCIÓN: Este documento oficia como VALE por {0} {1:0,0.00}. Ref {2}\n",
                    Factura.ValeAutogeneradoSimboloMoneda, Factura.ValeAutogeneradoMonto, Factura.ValeAutogeneradoID);

            if (Factura.HasValeVendido)
            {
                obs += StringUtils.FormatString("ATENCIÓN: Este documento oficia como VALE por {0} {1:0,0.00}. Ref {2}\n",
                    Factura.ValeVendidoSimboloMoneda, Factura.ValeVendidoMonto, Factura.ValeVendidoID);
                // The sold vale's comments follow its notice only when they are not blank.
                if (!Factura.ValeVendidoComentarios.IsNullOrWhiteSpace())
                    obs += Factura.ValeVendidoComentarios + "\n";
            }
            if (!Factura.Mensaje.IsNullOrWhiteSpace())
                obs += Factura.Mensaje + "\n";
            if (!Factura.Observaciones.IsNullOrWhiteSpace())
                obs += Factura.Observaciones + "\n";

            // No trailing newline is added, so the card balance stays the last line of the block.
            if (Factura.HasTarjetaFidelizacion)
                obs += StringUtils.FormatString("Saldo de su tarjeta '{0}' es de {1:0.#}",
                    Factura.TarjetaFidelizacionNombre, Factura.TarjetaFidelizacionPuntos);

            // Observaciones
            graphics.DrawString(
                obs, PrintFont9, FontColor, _RectangleObservaciones,
                new StringFormat()
                {
                    LineAlignment = StringAlignment.Center
                }
            );

            // Printed only for a positive total, right-aligned in the strip just above the
            // observations box; a zero or negative TotalDescuentos leaves the strip empty.
            if(Factura.TotalDescuentos > 0)
                graphics.DrawString(
                    StringUtils.FormatString("Total Descuentos IVA inc: {0} {1:0,0.00}", 
                    Factura.MonedaSimbolo, Factura.TotalDescuentos),
                    PrintFont9, FontColor, _RectangleObservacionesDesc,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Far,
                        LineAlignment = StringAlignment.Center
                    }
                );

            // Total Subtotal
            graphics.DrawString(
                StringUtils.FormatString("{0} {1:0,0.00}", Factura.MonedaSimbolo, Factura.Monto),
                PrintFont9, FontColor,
                _RectangleTotalSubtotal,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Far
                }
            );

            // Total Descuento
            if ((Factura.HasValeAutoGenerado || Factura.HasMedioPagoVale) && Factura.DescuentoTotalPorcentaje > 0)
                graphics.DrawString(
                    StringUtils.FormatString("{0} {1:0,0.00}", Factura.MonedaSimbolo, Factura.Monto - Factura.TotalNeto),
                    PrintFont9, FontColor, _RectangleTotalDescuento,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Far
                    }
                );
            else
                graphics.DrawString(
                    StringUtils.FormatString("{0:0,0.00} %",
                    Factura.DescuentoTotalPorcentaje),
                    PrintFont9, FontColor, _RectangleTotalDescuento,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Far
                    }
                );

            // Total Neto
            graphics.DrawString(
                 StringUtils.FormatString("{0} {1:0,0.00}", Factura.MonedaSimbolo, Factura.TotalNeto),
                PrintFont9, FontColor, _RectangleTotalNeto,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Far
                }
            );

            // Total IVA
            graphics.DrawString(
                StringUtils.FormatString("{0} {1:0,0.00}", Factura.MonedaSimbolo, Factura.TotalImpuestos),
                PrintFont9, FontColor, _RectangleTotalIVA,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Far
                }
            );

            // Total Redondeo
            graphics.DrawString(
                StringUtils.FormatString("{0} {1:0,0.00}", Factura.MonedaSimbolo, Factura.Redondeo),
                PrintFont9, FontColor, _RectangleTotalRedondeo,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Far
                }
            );

            // Total Final
            graphics.DrawString(
                StringUtils.FormatString("{0} {1:0,0.00}", Factura.MonedaSimbolo, Factura.TotalFinalIVAIncl),
                PrintFont9, FontColor, _RectangleTotalTotal,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Far
                }
            );

            // VIAS
            graphics.DrawString(
                StringUtils.FormatString("VIA {0}: {1}", NumeroVia, TextoVia),
                PrintFont8, FontColor, _RectangleVia,
                new StringFormat(StringFormatFlags.NoClip)
                );
        }

        /// <summary>
        /// Draws rows from LineaSiguiente on until the next row would cross TopMargin + 107. Each
        /// row places quantity, Talle, text, an optional discount, unit price and line total in
        /// fixed columns, all FontHeight high. With a truncated height of 3 mm a row fits when its
        /// bottom is at most 59 mm below the first row's top, so a page holds 19 rows. For example,
        /// 45 rows print as 19, 19 and 7, and the footer lands on the third page.
        /// </summary>
        void PrintFacturaContent(Graphics graphics)
        {
            // Item rows start 48 mm below TopMargin, as the header and totals add TopMargin. posY
            // is shifted so that the page's first line, LineaSiguiente, takes the first row.
            int posY = (int)TopMargin + 48 - LineaSiguiente * (int)FontHeight;
            // Rows are spaced by FontHeight truncated to whole millimetres, measured from the 9 pt
            // font while lines print in 8 pt. For example, a height of 3.9 mm becomes 3 mm, so the
            // page's row 5 sits at TopMargin + 48 + 15 mm. A row that would run past TopMargin +
            // 107, where the discount line and the totals begin, goes on the next page.
            for (int i = LineaSiguiente; i < Factura.LineasReales.Count; i++)
            {
                if (posY + (i + 1) * (int)FontHeight > (int)TopMargin + 107)
                    break;
                // Updated before drawing, so that after a break it already points to the first row
                // not drawn, and after the last row it equals the row count.
                LineaSiguiente = i + 1;
                // Rows come from LineasReales by index, which is the same collection
                // Factura_PrintPage counts to decide whether more pages follow.
                IFacturaLinea linea = Factura.LineasReales[i];

                // Cantidad
                graphics.DrawString(
                    linea.Cantidad.ToString(),
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 5, posY + i * (int)FontHeight, 17, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Near
                    }
                );
                // Talle
                graphics.DrawString(
                    linea.Talle,
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 19, posY + i * (int)FontHeight, 11, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Near
                    }
                );
                // Producto
                graphics.DrawString(
                    linea.TextoLinea,
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 30, posY + i * (int)FontHeight, 93, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Near
                    }
                );
                // The discount column is filled only for rows with a non-zero discount; others
                // leave it blank.
                if (linea.DescuentoUsuarioYPromoReglas != 0)
                    // Descuento
                    graphics.DrawString(
                        StringUtils.FormatString("dto {0:0.##}%", linea.DescuentoUsuarioYPromoReglas),
                        PrintFont8, FontColor,
                        new Rectangle((int)LeftMargin + 120, posY + i * (int)FontHeight, 15, (int)FontHeight),
                        new StringFormat(StringFormatFlags.NoClip)
                        {
                            Alignment = StringAlignment.Far
                        }
                    );
                // Precio Unitario
                graphics.DrawString(
                    linea.MonedaSimbolo +
                    StringUtils.FormatString(" {0:0,0.00}", linea.PrecioUnitarioImpuestoInc),
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 135, posY + i * (int)FontHeight, 19, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Far
                    }
                );
                // Total Linea
                graphics.DrawString(
                    linea.MonedaSimbolo + StringUtils.FormatString(" {0:0,0.00}", linea.TotalLinea),
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 154, posY + i * (int)FontHeight, 19, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Far
                    }
                );
            }
        }

        /// <summary>
        /// Delegates to a new ImpresionRollo, so change tickets use that class's output and not
        /// this form's layout; this instance's margins are not passed on.
        /// </summary>
        public override void PrintTicketCambio(IFactura factura, List<IFacturaLinea> facturaLineas, List<string> header, List<string> footer, ParametrosAccesoImpresora accesoAImpresora, string numeroTicket)
        {
            new ImpresionRollo().PrintTicketCambio(
                factura, facturaLineas, header, footer, accesoAImpresora, numeroTicket);
        }

        /// <summary>
        /// Card vouchers are likewise produced by a new ImpresionRollo from the arguments alone.
        /// </summary>
        public override void PrintVoucherTC(IFactura factura, IFacturaMedioPagoTC medioPago, ParametrosAccesoImpresora accesoAImpresora)
        {
            new ImpresionRollo().PrintVoucherTC(factura, medioPago, accesoAImpresora);
        }

        /// <summary>
        /// Follows the same flow as PrintFactura but attaches the remito handler. The first two
        /// note boxes are wider here, and the third one is narrower and starts further to the
        /// right. With TopMargin 5, for example, the header note boxes still span 32 to 44 mm down.
        /// </summary>
        public override void PrintRemito(IRemito remito, int numeroVia, string textoVia, ParametrosAccesoImpresora accesoAImpresora)
        {
            // RUT
            _RectangleRUT = new RectangleF(
                LeftMargin + 41,
                TopMargin + 17,
                60,
                7
            );
            // C - F
            _RectangleCFinal = new RectangleF(
                LeftMargin + 104,
                TopMargin + 17,
                10,
                7
            );
            // ||N|-|-|-|-|S||
            // 123-123123-123123
            _RectangleTipoDocumento = new RectangleF(
                LeftMargin + 115,
                TopMargin + 17,
                40,
                7
            );
            // Numeración
            _RectangleNumero = new RectangleF(
                LeftMargin + 156,
                TopMargin + 17,
                18,
                7
            );
            // Fecha
            _RectangleFecha = new RectangleF(
                LeftMargin + 137,
                TopMargin + 32,
                18,
                7
            );
            // Hora
            _RectangleHora = new RectangleF(
                LeftMargin + 156,
                TopMargin + 32,
                18,
                7
            );
            // Header Notas1
            _RectangleHeaderNotas1 = new RectangleF(
                LeftMargin + 4,
                TopMargin + 27,
                41,
                12
            );
            // Header Notas2
            _RectangleHeaderNotas2 = new RectangleF(
                LeftMargin + 45,
                TopMargin + 27,
                47,
                12
            );
            // Header Notas3
            _RectangleHeaderNotas3 = new RectangleF(
                LeftMargin + 89,
                TopMargin + 27,
                38,
                12
            );
            // Observaciones
            _RectangleObservaciones = new RectangleF(
                LeftMargin + 68.46f,
                TopMargin + 115,
                68.54f,
                16.23f
            );

            // Also built here, at TopMargin + 107, just below where the remito rows must end.
            _RectangleObservacionesDesc = new RectangleF(
                LeftMargin + 68.46f,
                TopMargin + 107,
                68.54f,
                4.51f
            );
            // Total Subtotal
            _RectangleTotalSubtotal = new RectangleF(
                LeftMargin + 154,
                TopMargin + 115,
                20,
                4
            );
            // Total Descuento
            _RectangleTotalDescuento = new RectangleF(
                LeftMargin + 154,
                TopMargin + 119.5f,
                20,
                4
            );
            // Total Neto
            _RectangleTotalNeto = new RectangleF(
                LeftMargin + 154,
                TopMargin + 124,
                20,
                4
            );
            // Total IVA
            _RectangleTotalIVA = new RectangleF(
                LeftMargin + 154,
                TopMargin + 128,
                20,
                4
            );
            // Total Redondeo
            _RectangleTotalRedondeo = new RectangleF(
                LeftMargin + 154,
                TopMargin + 132.5f,
                20,
                4
            );
            // Total Final
            _RectangleTotalTotal = new RectangleF(
                LeftMargin + 154,
                TopMargin + 137,
                20,
                4
            );

            // VIAS
            _RectangleVia = new RectangleF(
                LeftMargin + 135,
                TopMargin + 141,
                90,
                8
            );

            // Factura keeps whatever an earlier call left in it; the remito handlers read only
            // Remito.
            Remito = remito;
            TextoVia = textoVia;
            NumeroVia = numeroVia;
            // Reset so the first page starts with the first entry of Lineas.
            LineaSiguiente = 0;

            // The previous call's fonts and print document are released before they are replaced.
            PrintFont8?.Dispose();
            PrintFont9?.Dispose();
            PrintFont10?.Dispose();
            PrintDocument?.Dispose();
            PrintFont8 = new Font(DRAFT_CONDENSED_TYPE, 8, System.Drawing.FontStyle.Regular);
            PrintFont9 = new Font(DRAFT_CONDENSED_TYPE, 9, System.Drawing.FontStyle.Regular);
            PrintFont10 = new Font(DRAFT_CONDENSED_TYPE, 10, System.Drawing.FontStyle.Regular);

            // Set up the same way as in the invoice path: named printer, zero margins and the 900
            // by 600 paper size.
            PrintDocument = new PrintDocument();
            PrintDocument.PrinterSettings.PrinterName = accesoAImpresora.PrinterName;
            PrintDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
            PrintDocument.DefaultPageSettings.PaperSize = new PaperSize("Talleto", 900, 600);
            // Remito_PrintPage is attached instead of Factura_PrintPage, so this document draws
            // only remito pages.
            PrintDocument.PrintPage += Remito_PrintPage;
            PrintDocument.Print();
        }

        /// <summary>
        /// Same per-page sequence as Factura_PrintPage: unit, height, header, rows, and the footer
        /// only once every entry of Lineas has been drawn.
        /// </summary>
        void Remito_PrintPage(object sender, PrintPageEventArgs e)
        {
            e.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            FontHeight = PrintFont9.GetHeight(e.Graphics);
            PrintRemitoHeader(e.Graphics);
            PrintRemitoContent(e.Graphics);
            // Count() enumerates Lineas again on every page, and its result decides whether
            // another page is requested.
            e.HasMorePages = LineaSiguiente < Remito.Lineas.Count();
            if (!e.HasMorePages)
                PrintRemitoFooter(e.Graphics);
        }

        /// <summary>
        /// Repeats the top boxes on every page, using the client and destination branch data of the
        /// remito.
        /// </summary>
        void PrintRemitoHeader(Graphics graphics)
        {
            // RUT
            bool ClienteRutIsNullOrWhiteSpace = Remito.ClienteRUT.IsNullOrWhiteSpace();
            bool SucursalDestinoRUTIsNullOrWhiteSpace = Remito.SucursalDestinoRUT.IsNullOrWhiteSpace();
            // The dashes and the X are drawn only when both the client RUT and the destination
            // branch RUT are blank; if either is present, no X is drawn.
            if (ClienteRutIsNullOrWhiteSpace && SucursalDestinoRUTIsNullOrWhiteSpace)
            {
                graphics.DrawString("--------------------------", PrintFont10, FontColor, _RectangleRUT,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Center
                    });

                graphics.DrawString("X", PrintFont10, FontColor, _RectangleCFinal,
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Center
                    });
            }
            else
            {
                // When both RUTs are present, both are drawn into the same _RectangleRUT, so the
                // destination branch RUT prints over the client RUT.
                if (!ClienteRutIsNullOrWhiteSpace)
                    graphics.DrawString(Remito.ClienteRUT, PrintFont10, FontColor, _RectangleRUT,
                        new StringFormat(StringFormatFlags.NoClip)
                        {
                            Alignment = StringAlignment.Center
                        });
                if (!SucursalDestinoRUTIsNullOrWhiteSpace)
                    graphics.DrawString(Remito.SucursalDestinoRUT, PrintFont10, FontColor, _RectangleRUT,
                        new StringFormat(StringFormatFlags.NoClip)
                        {
                            Alignment = StringAlignment.Center
                        });
            }
            // Tipo de Documento
            graphics.DrawString(Remito.TipoDocumentoNombre, PrintFont10, FontColor, _RectangleTipoDocumento,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });

            // serie + numero
            graphics.DrawString(
                Remito.SerieYNroInterno,
                PrintFont10, FontColor, _RectangleNumero,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });
            // fecha
            graphics.DrawString(
                StringUtils.FormatString("{0:dd/MM/yy}", Remito.FechaDocumento),
                PrintFont10, FontColor, _RectangleFecha,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });
            // hora
            graphics.DrawString(
                StringUtils.FormatString("{0:HH:mm}", Remito.FechaDocumento),
                PrintFont10, FontColor, _RectangleHora,
                new StringFormat(StringFormatFlags.NoClip)
                {
                    Alignment = StringAlignment.Center
                });

            // Datos Header
            if (!Remito.ClienteNombre.IsNullOrWhiteSpace())
            {
                // The client name takes priority, with ClienteEmpresa as the second line. Only
                // when the name is blank does the destination deposit and branch pair print. With
                // both blank the first box stays empty.
                graphics.DrawString(StringUtils.FormatString(
                    "{0}\n{1}",
                    Remito.ClienteNombre,
                    Remito.ClienteEmpresa),
                    PrintFont8, FontColor, _RectangleHeaderNotas1,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
            }
            else if (!Remito.DepositoDestino.IsNullOrWhiteSpace())
            {
                graphics.DrawString(StringUtils.FormatString(
                    "{0}\n{1}",
                    Remito.DepositoDestino,
                    Remito.SucursalDestino),
                    PrintFont8, FontColor, _RectangleHeaderNotas1,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
            }

            // The address fills the second box only when present.
            if (!Remito.Direccion.IsNullOrWhiteSpace())
                graphics.DrawString(StringUtils.FormatString(
                    "{0}",
                    Remito.Direccion),
                    PrintFont8, FontColor, _RectangleHeaderNotas2,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
            // The order reference fills the third box only when PedidoSerieYNroInterno is not
            // blank.
            if (!Remito.PedidoSerieYNroInterno.IsNullOrWhiteSpace())
                graphics.DrawString(StringUtils.FormatString(
                    "Pedido: {0}",
                    Remito.PedidoSerieYNroInterno),
                    PrintFont8, FontColor, _RectangleHeaderNotas3,
                    new StringFormat()
                    {
                        LineAlignment = StringAlignment.Center
                    }
                );
        }

        /// <summary>
        /// Drawn once, on the last page. There are no money totals, only the observations block and
        /// the VIA line.
        /// </summary>
        void PrintRemitoFooter(Graphics graphics)
        {
            // Starts with the total units, then adds the description on the next line. The line
            // break is added even when Descripcion is empty.
            var obs = string.Format("TOTAL UNIDADES: {0}", Remito.CantidadTotalEnviada);
            obs += Environment.NewLine + Remito.Descripcion;

            // The client category price list wins over the branch price list; when both are blank,
            // LP stays null and no LP line is added.
            string LP = null;
            if (!Remito.ListaPreciosCategoriaClienteNombre.IsNullOrWhiteSpace())
                LP = Remito.ListaPreciosCategoriaClienteNombre;
            else if (!Remito.ListaPreciosSucursalNombre.IsNullOrWhiteSpace())
                LP = Remito.ListaPreciosSucursalNombre;

            if (!LP.IsNullOrWhiteSpace())
                obs += "\n" + string.Format("LP: {0}", LP);

            // Observaciones
            graphics.DrawString(
                obs, PrintFont9, FontColor, _RectangleObservaciones,
                new StringFormat()
                {
                    LineAlignment = StringAlignment.Center
                }
            );

            // VIAS
            graphics.DrawString(
                StringUtils.FormatString("VIA {0}: {1}", NumeroVia, TextoVia),
                PrintFont8, FontColor, _RectangleVia,
                new StringFormat(StringFormatFlags.NoClip)
            );
        }

        /// <summary>
        /// Draws remito rows with quantity, Talle, SKU and product, and unit price. There is no
        /// discount or line-total column.
        /// </summary>
        void PrintRemitoContent(Graphics graphics)
        {
            // Same origin shift as in invoice rows: row i lands at TopMargin + 48 + (i -
            // LineaSiguiente) times the truncated height. For example, with LineaSiguiente 19 and
            // a height of 3 mm, row 20 sits 3 mm below the first row's top.
            int posY = (int)TopMargin + 48 - LineaSiguiente * (int)FontHeight;
            // Each pass calls Count() and ElementAt(i) on Lineas, so a sequence that is not a list
            // is walked again on every row. Row placement and the page break are the same as for
            // invoice lines: TopMargin plus 48 mm plus the page's row times the truncated font
            // height, up to TopMargin + 107.
            for (int i = LineaSiguiente; i < Remito.Lineas.Count(); i++)
            {
                if (posY + (i + 1) * (int)FontHeight > (int)TopMargin + 107)
                    break;
                // Advanced before drawing, as in invoice rows, so a break leaves it on the first
                // row not yet drawn.
                LineaSiguiente = i + 1;
                IRemitoLinea remitoLinea = Remito.Lineas.ElementAt(i);

                // Cantidad
                graphics.DrawString(
                    remitoLinea.Cantidad.ToString(),
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 5, posY + i * (int)FontHeight, 17, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Near
                    }
                );
                // Talle
                graphics.DrawString(
                    remitoLinea.Talle,
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 19, posY + i * (int)FontHeight, 11, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Near
                    }
                );
                // Producto
                string lineaTexto = remitoLinea.CodigoSKU + " - " + remitoLinea.Producto;
                // The product box is 98 mm wide, against 93 mm in invoice rows. The unit price
                // that follows uses the remito's currency symbol for every row, while invoice rows
                // take it from each line.
                graphics.DrawString(
                    lineaTexto,
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 30, posY + i * (int)FontHeight, 98, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Near
                    }
                );
                // Precio Unitario
                graphics.DrawString(
                    Remito.MonedaSimbolo +
                    StringUtils.FormatString(" {0:0,0.00}", remitoLinea.PrecioUnitarioImpuestoInc),
                    PrintFont8, FontColor,
                    new Rectangle((int)LeftMargin + 135, posY + i * (int)FontHeight, 19, (int)FontHeight),
                    new StringFormat(StringFormatFlags.NoClip)
                    {
                        Alignment = StringAlignment.Far
                    }
                );
            }
        }
    }
}
