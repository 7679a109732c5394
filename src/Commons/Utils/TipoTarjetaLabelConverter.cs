using System;
using System.Globalization;
using MileLio.Commons.Interfaces;

namespace MileLio.Commons.Utils
{
    /// <summary>
    /// Turns a card type into the label printed for it.
    /// </summary>
    public class TipoTarjetaLabelConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (TipoTarjeta)value == TipoTarjeta.DEBITO ? "Débito" : "Crédito";
        }
    }
}
