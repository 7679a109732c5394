using System;

namespace MileLio.Commons.Interfaces
{
    /// <summary>
    /// The printer a job goes to, by the name the spooler knows it by.
    /// </summary>
    public class ParametrosAccesoImpresora
    {
        public String PrinterName { get; set; }
    }

    /// <summary>
    /// What PrintFactura reports back to the host; printables that return no invoice number
    /// return null.
    /// </summary>
    public class RetornoPrintFactura
    {
    }
}
