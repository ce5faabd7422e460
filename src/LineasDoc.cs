/*
 * SQLite-net row with an auto-numbered ID holding IDDocumento, IDArticulo, a Descripcion, and
 * doubles for quantity, discount, price, iva and rec.
 */
using SQLite;
using System.Data.SqlClient;
using Xamarin.Essentials;

namespace AlmeBex
{
    public class LineasDoc
    {
        [PrimaryKey, AutoIncrement]

        public int ID { get; set; }
        /// <summary>
        /// No foreign key is declared, so sqlite-net does not check that this IDDocumento exists.
        /// </summary>
        public int IDDocumento { get; set; }
        public string IDArticulo { get; set; }
        public double Cantidad { get; set; }
        public double Descuento { get; set; }
        public double Precio { get; set; }
        public double iva { get; set; }

        public double rec{ get; set; }

        public string Descripcion { get; set; }
    }
}
