/*
 * Flat SQLite-net row that repeats, in one record, the field names of Documento, Person and
 * LineaDoc2, with an auto-numbered ID.
 */
using System;
using System.Data.SqlClient;
using Xamarin.Essentials;

using SQLite;

namespace AlmeBex
{
    public class Documento2
    {
        
        /// <summary>
        /// With AutoIncrement, an ID of 0 on insert is replaced by the next rowid, unlike
        /// Documento, whose ID the caller must supply.
        /// </summary>
        [PrimaryKey, AutoIncrement]

      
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

        /// <summary>
        /// Totalf is a string kept beside the numeric Total; nothing in this class derives one from
        /// the other.
        /// </summary>
        public string Totalf { get; set; }
        public string Razon_social { get; set; }
        public string Nombre_comercial { get; set; }
        public string Domicilio { get; set; }
        public int Codigo_postal { get; set; }
        public string Localidad { get; set; }
        public string Provincia { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Telefono is an int, so leading zeros are lost and values above 2147483647 do not fit.
        /// </summary>
        public int Telefono { get; set; }
        public string Cif { get; set; }

        /// <summary>
        /// IDDocumento is stored separately from ID, so a row holds both its own key and another
        /// document's integer ID.
        /// </summary>
        public int IDDocumento { get; set; }
        public string IDArticulo { get; set; }
        public double Cantidad { get; set; }
        public double Precio { get; set; }
        public double Descuento { get; set; }
        /// <summary>
        /// iva is a double and tiva an int, the same split as the IVA and TIVA pair in Iva.
        /// </summary>
        public double iva { get; set; }
        public int tiva { get; set; }
        public string Descripcion { get; set; }
        public double suma { get; set; }
        public string estado { get; set; }
        public string color { get; set; }
        public string imagenestado { get; set; }
        public int Cierre { get; set; }

        /// <summary>
        /// sumaneta1, IvaI and IvaR are plain stored doubles; nothing here computes them from
        /// Cantidad, Precio or iva.
        /// </summary>
        public double sumaneta1 { get; set; }
        public double IvaI { get; set; }
        public double IvaR { get; set; }
    }
}
