/*
 * Plain data classes that implement the read-only document interfaces with settable
 * auto-properties, so Muestras, as a host would, can fill them with object initializers and hand
 * them to a printable as IFactura, IRemito and IFacturaMedioPagoTC. Nothing here computes or
 * checks a value: totals, counts and flags arrive exactly as set, and unset members keep their
 * defaults of null, zero or false. Factura holds its lines and payments as lists of the interface
 * types, so an extra member such as FacturaLinea.ValeID is reached only through the concrete type.
 */
using System;
using System.Collections.Generic;
using MileLio.Commons.Interfaces;

namespace MileLio.Example
{
    // The host's own documents, as it hands them to the printables.

    public class Factura : IFactura
    {
        /// <summary>
        /// Every member mirrors a getter of IFactura; the setters belong only to this class, and
        /// code that sees the document through the interface gets just the getters.
        /// </summary>
        public String EmpresaNombre { get; set; }
        public String SucursalNombre { get; set; }
        public String SucursalDireccion { get; set; }
        public String SucursalTelefonos { get; set; }
        public String NroRegImpositivoSucursal { get; set; }
        public DateTime FechaDocumento { get; set; }
        public String TipoDocumentoNombre { get; set; }
        public String SerieYNroInterno { get; set; }
        public String SerieYNroPreimpreso { get; set; }
        public long Referencia { get; set; }
        public int POSNumero { get; set; }
        public String CajeroNombre { get; set; }
        public String VendedorNombreUsuario { get; set; }
        public String NumRegImpositivo { get; set; }
        public String ClienteString { get; set; }
        public String Direccion { get; set; }
        public String FormaPago { get; set; }
        public String MonedaNombre { get; set; }
        public String MonedaSimbolo { get; set; }
        /// <summary>
        /// Lines and payments are typed as the interfaces, so any implementation can be stored, and
        /// a member of FacturaLinea or MedioPago beyond its interface is reached only by a cast or
        /// by name.
        /// </summary>
        public List<IFacturaLinea> LineasReales { get; set; }
        public List<IFacturaMedioPago> IFacturaMediosPagoSinVales { get; set; }
        /// <summary>
        /// The totals are stored, not derived from the lines: in the sample Monto 3660 is TotalNeto
        /// 3000 plus TotalImpuestos 660, and nothing here keeps them consistent if one is changed
        /// alone.
        /// </summary>
        public decimal Monto { get; set; }
        public decimal TotalNeto { get; set; }
        public decimal TotalImpuestos { get; set; }
        public decimal TotalDescuentos { get; set; }
        public decimal DescuentoTotalPorcentaje { get; set; }
        public decimal Redondeo { get; set; }
        public decimal TotalFinalIVAIncl { get; set; }
        /// <summary>
        /// Each Has flag is a separate boolean from the fields after it, so setting an ID or amount
        /// without its flag leaves the flag false.
        /// </summary>
        public bool HasMedioPagoVale { get; set; }
        public bool HasValeAutoGenerado { get; set; }
        public long ValeAutogeneradoID { get; set; }
        public decimal ValeAutogeneradoMonto { get; set; }
        public String ValeAutogeneradoSimboloMoneda { get; set; }
        public bool HasValeVendido { get; set; }
        public long ValeVendidoID { get; set; }
        public decimal ValeVendidoMonto { get; set; }
        public String ValeVendidoSimboloMoneda { get; set; }
        public String ValeVendidoComentarios { get; set; }
        public bool HasTarjetaFidelizacion { get; set; }
        public String TarjetaFidelizacionNombre { get; set; }
        public decimal TarjetaFidelizacionPuntos { get; set; }
        public String Mensaje { get; set; }
        public String Observaciones { get; set; }
    }

    /// <summary>
    /// One invoice line, including a voucher payment line, which in the sample has a negative price
    /// and total and no SKU, product name or size.
    /// </summary>
    public class FacturaLinea : IFacturaLinea
    {
        public bool IsValeMedioPago { get; set; }
        /// <summary>Set on a line paid by voucher; ImpresionRollo reads it by name.</summary>
        public long ValeID { get; set; }
        public int Cantidad { get; set; }
        public String CodigoSKU { get; set; }
        public String NombreProducto { get; set; }
        public String TextoLinea { get; set; }
        public String Talle { get; set; }
        public String MonedaSimbolo { get; set; }
        public decimal PrecioUnitarioImpuestoInc { get; set; }
        public decimal DescuentoUsuarioYPromoReglas { get; set; }
        public decimal TotalLinea { get; set; }
    }

    /// <summary>
    /// MedioPago implements the card interface even for cash; on a cash payment the card fields
    /// stay at their defaults, so TarjetaCreditoTipoTarjeta reads as CREDITO, the enum's first
    /// value, and the nullable flags read as null.
    /// </summary>
    public class MedioPago : IFacturaMedioPagoTC
    {
        public TipoMPago TipoMPago { get; set; }
        public String TipoMedioPagoDesc { get; set; }
        public String Descripcion { get; set; }
        public String MonedaSimbolo { get; set; }
        public decimal Monto { get; set; }
        public String NroTarjetaCredito { get; set; }
        public String TitularTarjeta { get; set; }
        public String NroAutorizacion { get; set; }
        public bool? TarjetaCreditoAutorizacionExterna { get; set; }
        public String Lote { get; set; }
        public String NumeroTicket { get; set; }
        public DateTime FechaCreacion { get; set; }
        public String TarjetaCreditoNombre { get; set; }
        public TipoTarjeta TarjetaCreditoTipoTarjeta { get; set; }
        public String TarjetaCreditoTipoCuenta { get; set; }
        public bool? TarjetaCreditoAutorizacionManual { get; set; }
        public bool? TarjetaCreditoLecturaManual { get; set; }
        public bool? TarjetaCreditoEsDevolucion { get; set; }
        public bool? TarjetaCreditoEsDebito { get; set; }
        public String TarjetaCreditoDocTransact { get; set; }
        public String TarjetaCreditoCodComercio { get; set; }
        public String TarjetaCreditoIDTerminal { get; set; }
        public String TarjetaCreditoVencimiento { get; set; }
        public int TarjetaCreditoCuotas { get; set; }
        public String TarjetaCreditoNroDGI { get; set; }
        public decimal? TarjetaCreditoMontoReintegroImp { get; set; }
        public String TarjetaCreditoTextoReintegroImp { get; set; }
        public String TarjetaCreditoDevIVATexto { get; set; }
        public String NroDocumentoIdentidadCliente { get; set; }
    }

    /// <summary>
    /// The destination-branch fields and the client fields are set independently; the sample fills
    /// only the client ones, leaving SucursalDestino, SucursalDestinoRUT and DepositoDestino null.
    /// </summary>
    public class Remito : IRemito
    {
        public String SucursalOrigen { get; set; }
        public String TipoDocumentoNombre { get; set; }
        public String SerieYNroInterno { get; set; }
        public DateTime FechaDocumento { get; set; }
        public String PedidoSerieYNroInterno { get; set; }
        public String SucursalDestino { get; set; }
        public String SucursalDestinoRUT { get; set; }
        public String DepositoDestino { get; set; }
        public String ClienteNombre { get; set; }
        public String ClienteEmpresa { get; set; }
        public String ClienteRUT { get; set; }
        public String Direccion { get; set; }
        public String MonedaSimbolo { get; set; }
        public String ListaPreciosCategoriaClienteNombre { get; set; }
        public String ListaPreciosSucursalNombre { get; set; }
        /// <summary>
        /// Any IEnumerable is accepted, so a lazy sequence may be evaluated again on each
        /// enumeration.
        /// </summary>
        public IEnumerable<IRemitoLinea> Lineas { get; set; }
        /// <summary>
        /// The total sent is stored, not summed from Lineas; the sample sets 3 for lines of 2 and 1
        /// by hand.
        /// </summary>
        public int CantidadTotalEnviada { get; set; }
        public String Descripcion { get; set; }
    }

    public class RemitoLinea : IRemitoLinea
    {
        public String Producto { get; set; }
        public String CodigoSKU { get; set; }
        public String Talle { get; set; }
        public int Cantidad { get; set; }
        public decimal PrecioUnitarioImpuestoInc { get; set; }
    }
}
