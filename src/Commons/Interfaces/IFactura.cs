/*
 * Read-only contracts for an invoice and its lines as a printable receives them; implementers only
 * expose values, and none of the totals, flags or lines is derived or checked here. Amounts and
 * counts are plain decimals, ints and longs, and string members may be null when the host leaves
 * them unset, as the sample does with Observaciones.
 */
using System;
using System.Collections.Generic;

namespace MileLio.Commons.Interfaces
{
    /// <summary>
    /// An invoice as the host hands it to a printable.
    /// </summary>
    public interface IFactura
    {
        String EmpresaNombre { get; }
        String SucursalNombre { get; }
        String SucursalDireccion { get; }
        String SucursalTelefonos { get; }
        String NroRegImpositivoSucursal { get; }

        DateTime FechaDocumento { get; }
        String TipoDocumentoNombre { get; }
        String SerieYNroInterno { get; }
        String SerieYNroPreimpreso { get; }
        long Referencia { get; }
        int POSNumero { get; }
        String CajeroNombre { get; }
        String VendedorNombreUsuario { get; }

        String NumRegImpositivo { get; }
        String ClienteString { get; }
        String Direccion { get; }
        String FormaPago { get; }
        String MonedaNombre { get; }
        String MonedaSimbolo { get; }

        /// <summary>
        /// In the sample, payments by voucher appear in LineasReales as IsValeMedioPago lines and
        /// are absent from IFacturaMediosPagoSinVales.
        /// </summary>
        List<IFacturaLinea> LineasReales { get; }
        List<IFacturaMedioPago> IFacturaMediosPagoSinVales { get; }

        /// <summary>
        /// Nothing in the interface ties these totals to LineasReales or to each other; the sample
        /// keeps them consistent by hand.
        /// </summary>
        decimal Monto { get; }
        decimal TotalNeto { get; }
        decimal TotalImpuestos { get; }
        decimal TotalDescuentos { get; }
        decimal DescuentoTotalPorcentaje { get; }
        decimal Redondeo { get; }
        decimal TotalFinalIVAIncl { get; }

        bool HasMedioPagoVale { get; }
        bool HasValeAutoGenerado { get; }
        long ValeAutogeneradoID { get; }
        decimal ValeAutogeneradoMonto { get; }
        String ValeAutogeneradoSimboloMoneda { get; }

        bool HasValeVendido { get; }
        long ValeVendidoID { get; }
        decimal ValeVendidoMonto { get; }
        String ValeVendidoSimboloMoneda { get; }
        String ValeVendidoComentarios { get; }

        bool HasTarjetaFidelizacion { get; }
        String TarjetaFidelizacionNombre { get; }
        decimal TarjetaFidelizacionPuntos { get; }

        String Mensaje { get; }
        String Observaciones { get; }
    }

    /// <summary>
    /// One line of an invoice. A line that records a payment by voucher has IsValeMedioPago set,
    /// and its concrete type carries the voucher's public ValeID.
    /// </summary>
    public interface IFacturaLinea
    {
        /// <summary>
        /// A voucher line's ValeID is not part of this interface, so reaching it needs the concrete
        /// type.
        /// </summary>
        bool IsValeMedioPago { get; }
        int Cantidad { get; }
        String CodigoSKU { get; }
        String NombreProducto { get; }
        String TextoLinea { get; }
        String Talle { get; }
        String MonedaSimbolo { get; }
        decimal PrecioUnitarioImpuestoInc { get; }
        decimal DescuentoUsuarioYPromoReglas { get; }
        decimal TotalLinea { get; }
    }
}
