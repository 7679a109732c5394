/*
 * Builds sample documents filled the way a host would, for Program to print: a card payment, an
 * invoice that uses it, and a delivery note. Each call returns new objects, so the card payment
 * inside Factura() and one from a separate PagoTarjeta() call are distinct instances. Every date
 * is DateTime.Now at the moment of the call, so printed output differs between runs. The amounts
 * are chosen to agree with each other, which the code itself never checks.
 */
using System;
using System.Collections.Generic;
using MileLio.Commons.Interfaces;

namespace MileLio.Example
{
    /// <summary>
    /// Sample documents, as the host would build them from a sale.
    /// </summary>
    public static class Muestras
    {
        /// <summary>
        /// A single-instalment VISA credit payment of 2000, with every card field of
        /// IFacturaMedioPagoTC set except TarjetaCreditoTipoCuenta, which stays null.
        /// </summary>
        public static MedioPago PagoTarjeta()
        {
            return new MedioPago
            {
                TipoMPago = TipoMPago.TARJETA_DE_CREDITO,
                TipoMedioPagoDesc = "Tarjeta",
                Descripcion = "VISA Crédito",
                MonedaSimbolo = "$",
                Monto = 2000m,
                FechaCreacion = DateTime.Now,
                TarjetaCreditoNombre = "VISA",
                TarjetaCreditoTipoTarjeta = TipoTarjeta.CREDITO,
                TarjetaCreditoCuotas = 1,
                NroTarjetaCredito = "4321",
                TitularTarjeta = "ANA PEREZ",
                NroAutorizacion = "083412",
                TarjetaCreditoAutorizacionExterna = true,
                TarjetaCreditoAutorizacionManual = false,
                TarjetaCreditoLecturaManual = false,
                TarjetaCreditoEsDevolucion = false,
                TarjetaCreditoEsDebito = false,
                Lote = "12",
                NumeroTicket = "345",
                TarjetaCreditoDocTransact = "",
                TarjetaCreditoCodComercio = "1234567",
                TarjetaCreditoIDTerminal = "T001",
                TarjetaCreditoVencimiento = "12/28",
                TarjetaCreditoNroDGI = "1",
                TarjetaCreditoMontoReintegroImp = 36.07m,
                TarjetaCreditoTextoReintegroImp = "Dev. IVA",
                TarjetaCreditoDevIVATexto = "Se aplicó la devolución|de IVA por ley",
                NroDocumentoIdentidadCliente = "1.234.567-8"
            };
        }

        public static Factura Factura()
        {
            // Totals traced: the shirt line is 2 × 1200 = 2400 less 10% (240) = 2160 and the jeans
            // 1500, so Monto is 3660; the voucher line takes off 500, giving TotalFinalIVAIncl
            // 3160, which cash 1160 plus card 2000 pay in full, and TotalDescuentos 240 is that
            // one discount.
            return new Factura
            {
                EmpresaNombre = "Tienda de Ejemplo S.A.",
                SucursalNombre = "Sucursal Centro",
                SucursalDireccion = "Av. Principal 1234",
                SucursalTelefonos = "2900 0000",
                NroRegImpositivoSucursal = "210000000011",
                FechaDocumento = DateTime.Now,
                TipoDocumentoNombre = "e-Ticket",
                SerieYNroInterno = "A-12345",
                SerieYNroPreimpreso = "A-0045",
                Referencia = 987654,
                POSNumero = 3,
                CajeroNombre = "lucia",
                VendedorNombreUsuario = "martin",
                NumRegImpositivo = "219999990019",
                ClienteString = "Ana Pérez",
                Direccion = "Calle Sur 555",
                FormaPago = "Contado",
                MonedaNombre = "Pesos",
                MonedaSimbolo = "$",
                LineasReales = new List<IFacturaLinea>
                {
                    new FacturaLinea { Cantidad = 2, CodigoSKU = "CAM-001", NombreProducto = "Camisa manga larga", TextoLinea = "CAM-001 Camisa manga larga", Talle = "M", MonedaSimbolo = "$", PrecioUnitarioImpuestoInc = 1200m, DescuentoUsuarioYPromoReglas = 10m, TotalLinea = 2160m },
                    new FacturaLinea { Cantidad = 1, CodigoSKU = "PAN-002", NombreProducto = "Pantalón de jean", TextoLinea = "PAN-002 Pantalón de jean", Talle = "42", MonedaSimbolo = "$", PrecioUnitarioImpuestoInc = 1500m, TotalLinea = 1500m },
                    new FacturaLinea { IsValeMedioPago = true, ValeID = 5012, Cantidad = 1, TextoLinea = "Pago con vale 5012", MonedaSimbolo = "$", PrecioUnitarioImpuestoInc = -500m, TotalLinea = -500m }
                },
                IFacturaMediosPagoSinVales = new List<IFacturaMedioPago>
                {
                    new MedioPago { TipoMPago = TipoMPago.EFECTIVO, TipoMedioPagoDesc = "Efectivo", Descripcion = "Pesos", MonedaSimbolo = "$", Monto = 1160m },
                    PagoTarjeta()
                },
                Monto = 3660m,
                TotalNeto = 3000m,
                TotalImpuestos = 660m,
                TotalDescuentos = 240m,
                DescuentoTotalPorcentaje = 0m,
                Redondeo = 0m,
                TotalFinalIVAIncl = 3160m,
                HasMedioPagoVale = true,
                HasTarjetaFidelizacion = true,
                TarjetaFidelizacionNombre = "Club Ejemplo",
                TarjetaFidelizacionPuntos = 1234.5m,
                Mensaje = "Gracias por su visita"
            };
        }

        /// <summary>
        /// A delivery note to a client, not a branch: the destination fields, ClienteRUT and the
        /// client-category price list stay null, and CantidadTotalEnviada 3 matches the quantities
        /// 2 + 1 only because it was typed in.
        /// </summary>
        public static Remito Remito()
        {
            return new Remito
            {
                SucursalOrigen = "Sucursal Centro",
                TipoDocumentoNombre = "Remito",
                SerieYNroInterno = "R-000123",
                FechaDocumento = DateTime.Now,
                PedidoSerieYNroInterno = "P-0456",
                ClienteNombre = "Ana Pérez",
                ClienteEmpresa = "Comercial Sur",
                Direccion = "Calle Sur 555",
                MonedaSimbolo = "$",
                ListaPreciosSucursalNombre = "Mayorista",
                Lineas = new List<IRemitoLinea>
                {
                    new RemitoLinea { Producto = "Camisa manga larga", CodigoSKU = "CAM-001", Talle = "M", Cantidad = 2, PrecioUnitarioImpuestoInc = 1200m },
                    new RemitoLinea { Producto = "Pantalón de jean", CodigoSKU = "PAN-002", Talle = "42", Cantidad = 1, PrecioUnitarioImpuestoInc = 1500m }
                },
                CantidadTotalEnviada = 3,
                Descripcion = "Entrega en horario de tarde"
            };
        }
    }
}
