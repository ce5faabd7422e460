/*
 * SQLite-net row keyed by a caller-supplied ID, with a required Fecha and vehicle, route, client
 * and driver fields.
 */
using SQLite;
using System;

using Xamarin.Essentials;
using System.Data.SqlClient;

namespace AlmeBex
{
    public class Trafico
    {
        /// <summary>
        /// There is no AutoIncrement, so ID is stored exactly as given; inserting the same ID
        /// twice, including an unset 0, fails.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }

        [NotNull]
        public DateTime Fecha { get; set; }
        public string Matricula { get; set; }
        public string Remolque { get; set; }
        public string Origen { get; set; }
        public string Destino { get; set; }
        public int Cliente { get; set; }
        public int Conductor { get; set; }
        public string Observaciones { get; set; }
    }
}
