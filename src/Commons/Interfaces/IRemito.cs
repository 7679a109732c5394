/*
 * Read-only contract for a delivery note as handed to a printable, with its origin, a destination
 * that is another branch or a client, and its lines; no value is derived or checked here.
 */
using System;
using System.Collections.Generic;

namespace MileLio.Commons.Interfaces
{
    /// <summary>
    /// A delivery note, to another branch or to a client, as the host hands it to a printable.
    /// </summary>
    public interface IRemito
    {
        String SucursalOrigen { get; }
        String TipoDocumentoNombre { get; }
        String SerieYNroInterno { get; }
        DateTime FechaDocumento { get; }
        String PedidoSerieYNroInterno { get; }

        String SucursalDestino { get; }
        String SucursalDestinoRUT { get; }
        String DepositoDestino { get; }
        String ClienteNombre { get; }
        String ClienteEmpresa { get; }
        String ClienteRUT { get; }
        String Direccion { get; }

        String MonedaSimbolo { get; }
        String ListaPreciosCategoriaClienteNombre { get; }
        String ListaPreciosSucursalNombre { get; }

        /// <summary>
        /// A lazily built sequence would be evaluated again on each enumeration, and
        /// CantidadTotalEnviada is supplied separately rather than summed from it.
        /// </summary>
        IEnumerable<IRemitoLinea> Lineas { get; }
        int CantidadTotalEnviada { get; }
        String Descripcion { get; }
    }

    public interface IRemitoLinea
    {
        String Producto { get; }
        String CodigoSKU { get; }
        String Talle { get; }
        int Cantidad { get; }
        decimal PrecioUnitarioImpuestoInc { get; }
    }
}
