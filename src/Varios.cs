/*
 * SQLite-net row with an auto-numbered ID that pairs a Fecha, which can never be null because
 * DateTime is a value type, with a Caracter string and a Numero double.
 */
using System;

using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;

namespace AlmeBex
{
    public class Varios
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        [NotNull]
        public DateTime Fecha { get; set; }
        public string Caracter { get; set; }
        public double Numero { get; set; }
    }
}
