/*
 * SQLite-net row for a Caja entry with an auto-numbered ID, a Fecha, and amount and reference
 * fields.
 */
using System;

using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;

namespace AlmeBex
{
    public class Caja
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        /// <summary>
        /// DateTime is a value type, so this NOT NULL column never receives null; an unset Fecha is
        /// stored as DateTime.MinValue.
        /// </summary>
        [NotNull]
        public DateTime Fecha { get; set; }
        public int Tipo { get; set; }
        public string Concepto { get; set; }
        public double Importe { get; set; }
        public int Cierre { get; set; }
        public int IDDocumento { get; set; }
        public string FacturaEsc { get; set; }
        public string Envio { get; set; }
    }
}
