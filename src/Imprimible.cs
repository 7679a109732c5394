using System;
using System.Collections.Generic;
using MileLio.Commons.Interfaces;

namespace MileLio.Imprimibles
{
    /// <summary>
    /// Kinds of value a printable's customizable property takes, so the host can check what is
    /// typed in for it.
    /// </summary>
    public enum ImprimibleCustomPropertyType
    {
        IntegerPositivo
    }

    /// <summary>
    /// Base of every printable the host loads: it shows the id and name, applies the settings and
    /// calls the print jobs with its own documents and the printer to use.
    /// </summary>
    public abstract class Imprimible
    {
        public Imprimible() { }

        public abstract long GetImprimibleID();

        public abstract String GetDisplayName();

        public abstract bool PrintFacturaRetornaNroFactura { get; }

        public abstract RetornoPrintFactura PrintFactura(IFactura factura, int numeroVia, String textoVia,
            List<String> footer, long nroPos, ParametrosAccesoImpresora accesoAImpresora);

        public abstract void PrintTicketCambio(IFactura factura, List<IFacturaLinea> lineasFactura,
            List<String> header, List<String> footer, ParametrosAccesoImpresora accesoAImpresora, String numeroTicket);

        public abstract void PrintVoucherTC(IFactura factura, IFacturaMedioPagoTC medioPago, ParametrosAccesoImpresora accesoAImpresora);

        public abstract void PrintRemito(IRemito remito, int numeroVia, String textoVia, ParametrosAccesoImpresora accesoAImpresora);

        /// <summary>
        /// A printable with no settings has none to list.
        /// </summary>
        public virtual List<Tuple<string, ImprimibleCustomPropertyType>> GetCustomizableProperties()
        {
            return new List<Tuple<string, ImprimibleCustomPropertyType>>();
        }

        public virtual void SetCustomizableProperties(List<Tuple<string, string>> properties)
        {
        }

        /// <summary>
        /// A printable with no test print does nothing here.
        /// </summary>
        public virtual void PrintTest(String printerName)
        {
        }
    }
}
