/*
 * SQLite-net row keyed by the Numero string, storing Fecha, NomCli, and the amounts ImporteT and
 * ImpCobrado as doubles.
 */
using System;

using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;

namespace AlmeBex
{
    public class DocCobEsc
    {
        [PrimaryKey,Unique]

        public string Numero { get; set; }
        public DateTime Fecha { get; set; }
        public string NomCli { get; set; }
        public double ImporteT { get; set; }
        public double ImpCobrado { get; set; }
    }
}
