/*
 * Payment contracts and their enums: IFacturaMedioPago carries what every payment has plus basic
 * card fields, and IFacturaMedioPagoTC adds the rest of a card voucher. An item of a list of
 * IFacturaMedioPago must be cast to reach the extended fields.
 */
using System;

namespace MileLio.Commons.Interfaces
{
    /// <summary>
    /// Members take implicit values 0 to 5 in order, so EFECTIVO is the default of an unset field,
    /// and inserting a member renumbers those after it.
    /// </summary>
    public enum TipoMPago
    {
        EFECTIVO,
        CUENTA_CORRIENTE_CLIENTE,
        PAGO_CUENTA_CORRIENTE_SIND,
        NOTA_DE_CREDITO,
        TARJETA_DE_CREDITO,
        CUPON_PRODUCTO
    }

    /// <summary>
    /// CREDITO is 0 and so the default; TipoTarjetaLabelConverter labels DEBITO "Débito" and
    /// anything else "Crédito".
    /// </summary>
    public enum TipoTarjeta
    {
        CREDITO,
        DEBITO
    }

    /// <summary>
    /// A payment of an invoice. The card fields are set only on card payments.
    /// </summary>
    public interface IFacturaMedioPago
    {
        TipoMPago TipoMPago { get; }
        String TipoMedioPagoDesc { get; }
        String Descripcion { get; }
        String MonedaSimbolo { get; }
        decimal Monto { get; }

        String NroTarjetaCredito { get; }
        String TitularTarjeta { get; }
        String NroAutorizacion { get; }
        /// <summary>
        /// A nullable flag has three states, and null, meaning unset, is distinct from false.
        /// </summary>
        bool? TarjetaCreditoAutorizacionExterna { get; }
        String Lote { get; }
        String NumeroTicket { get; }
    }

    /// <summary>
    /// A card payment, with what its voucher prints.
    /// </summary>
    public interface IFacturaMedioPagoTC : IFacturaMedioPago
    {
        DateTime FechaCreacion { get; }
        String TarjetaCreditoNombre { get; }
        TipoTarjeta TarjetaCreditoTipoTarjeta { get; }
        String TarjetaCreditoTipoCuenta { get; }
        bool? TarjetaCreditoAutorizacionManual { get; }
        bool? TarjetaCreditoLecturaManual { get; }
        bool? TarjetaCreditoEsDevolucion { get; }
        bool? TarjetaCreditoEsDebito { get; }
        String TarjetaCreditoDocTransact { get; }
        String TarjetaCreditoCodComercio { get; }
        String TarjetaCreditoIDTerminal { get; }
        String TarjetaCreditoVencimiento { get; }
        int TarjetaCreditoCuotas { get; }
        String TarjetaCreditoNroDGI { get; }
        decimal? TarjetaCreditoMontoReintegroImp { get; }
        String TarjetaCreditoTextoReintegroImp { get; }
        String TarjetaCreditoDevIVATexto { get; }
        String NroDocumentoIdentidadCliente { get; }
    }
}
