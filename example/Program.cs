/*
 * Runs the example from the command line: with no arguments it lists each printable's id, name and
 * settings plus the usage line; otherwise it picks a printable by id, applies Propiedad=Valor
 * settings and sends one sample document, chosen by the third argument, to the named printer. Exit
 * code 0 means listed or printed, 1 a bad id, too few arguments or an unknown document; exceptions
 * from printing are not caught here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MileLio.Commons.Interfaces;
using MileLio.Imprimibles;

namespace MileLio.Example
{
    /// <summary>
    /// Does the host's part: holds the printables, lists them, applies settings and runs a job
    /// with the sample documents on the printer named.
    /// </summary>
    public static class Program
    {
        static readonly List<Imprimible> Imprimibles = new List<Imprimible> { new ImpresionRollo(), new ImpresionTalleto() };

        const String Uso = "Uso: Example.exe ID IMPRESORA factura|remito|cambio|voucher|prueba [Propiedad=Valor ...]";

        public static int Main(String[] args)
        {
            if (args.Length == 0)
            {
                foreach (Imprimible imprimible in Imprimibles)
                {
                    Console.WriteLine("{0}: {1}", imprimible.GetImprimibleID(), imprimible.GetDisplayName());
                    foreach (var property in imprimible.GetCustomizableProperties())
                        Console.WriteLine("   {0} ({1})", property.Item1, property.Item2);
                }
                Console.WriteLine(Uso);
                return 0;
            }

            // Fewer than three arguments skips the search, so args[1] and args[2] are never read
            // out of range; the id matches its decimal string exactly, so "07" does not find 7.
            Imprimible elegido = args.Length < 3 ? null : Imprimibles.FirstOrDefault(i => i.GetImprimibleID().ToString() == args[0]);
            if (elegido == null)
            {
                Console.Error.WriteLine(Uso);
                return 1;
            }

            // Each extra argument splits at its first '=' only: "Ancho=4=2" gives ("Ancho", "4=2")
            // and "Ancho" gives ("Ancho", ""); with no extras an empty list is still passed.
            elegido.SetCustomizableProperties(args.Skip(3)
                .Select(a => a.Split(new[] { '=' }, 2))
                .Select(p => Tuple.Create(p[0], p.Length > 1 ? p[1] : ""))
                .ToList());

            var acceso = new ParametrosAccesoImpresora { PrinterName = args[1] };
            Factura factura = Muestras.Factura();

            switch (args[2])
            {
                case "factura":
                    elegido.PrintFactura(factura, 1, "ORIGINAL", new List<String> { "Cambios dentro de los 30 días" }, 3, acceso);
                    break;
                case "remito":
                    elegido.PrintRemito(Muestras.Remito(), 1, "ORIGINAL", acceso);
                    break;
                case "cambio":
                    // Voucher payment lines are dropped, so the exchange ticket gets the two
                    // product lines of the three.
                    elegido.PrintTicketCambio(factura, factura.LineasReales.Where(l => !l.IsValeMedioPago).ToList(),
                        new List<String> { "POST VENTA" }, new List<String> { "Cambios dentro de los 30 días" }, acceso, "c-0001");
                    break;
                case "voucher":
                    elegido.PrintVoucherTC(factura, Muestras.PagoTarjeta(), acceso);
                    break;
                case "prueba":
                    elegido.PrintTest(acceso.PrinterName);
                    break;
                default:
                    Console.Error.WriteLine(Uso);
                    return 1;
            }
            return 0;
        }
    }
}
