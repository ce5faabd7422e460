/*
 * SQLite-net row for a Documento with a client ID, the amounts Pagado and Total, Llat/Llon
 * coordinates, a Cierre value and a DocFirmado string.
 */
using SQLite;
using System;
using System.Data.SqlClient;
using Xamarin.Essentials;

using Xamarin.Forms;

namespace AlmeBex
{
    public class Documento
    {
        /// <summary>
        /// There is no AutoIncrement, so the caller must set ID. An unset ID is inserted as 0, and
        /// a second unset insert then fails on the key.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        public string Numero { get; set; }
        public DateTime Fecha { get; set; }
        public int IDCliente { get; set; }
        public double Pagado { get; set; }
        public double Total { get; set; }
        public int FormaPago { get; set; }
        public double Stock { get; set; }

        public double Llat { get; set; }
        public double Llon { get; set; }

        public int Cierre { get; set; }
        public string DocFirmado { get; set; }

        public string Envio { get; set; }
    }
}
