/*
 * SQLite-net row with an auto-numbered ID that holds IDDocumento, IDArticulo, Fecha, quantity,
 * price, tax and discount values, copied C_ fields and three sum fields.
 */
using SQLite;
using System;
using System.Data.SqlClient;
using Xamarin.Essentials;


namespace AlmeBex
{
    public class LineaDoc2
    {
        [PrimaryKey, AutoIncrement]

        public int ID { get; set; }
        public int IDDocumento { get; set; }
        public string IDArticulo { get; set; }
        public DateTime Fecha { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }

        public double Iva { get; set; }

        public double Rec { get; set; }

        /// <summary>
        /// Each of IvaI, RecI and DescuentoI is stored next to Iva, Rec or Descuento. No code in
        /// this class derives one value from another.
        /// </summary>
        public double IvaI { get; set; }

        public double RecI { get; set; }

        public double Descuento { get; set; }
        public double DescuentoI { get; set; }
        public int Tiva { get; set; }

        public string Descripcion { get; set; }

        public string Codigo { get; set; }

        /// <summary>
        /// These C_ fields share their names with properties of ConfiguradionDatos.
        /// </summary>
        public string C_Razon_social { get; set; }
        public string C_N_Comercial { get; set; }
        public string C_Domicilio { get; set; }
        public string C_Localidad { get; set; }
        public string C_Provincia { get; set; }

        /// <summary>
        /// suma, sumaneta and Sumaneta1 are independent stored doubles, with no calculation between
        /// them here.
        /// </summary>
        public double suma { get; set; }
        public double sumaneta { get; set; }
        public double Sumaneta1 { get; set; }
    }

}
