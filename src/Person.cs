/*
 * SQLite-net row with an auto-numbered ID and a separate unique integer Codigo, plus contact,
 * tariff, discount and coordinate fields.
 */
using SQLite;

namespace AlmeBex
{
    public class Person
    {
        [PrimaryKey,AutoIncrement]
        public int ID { get; set; }
        public string Razon_social { get; set; }
        public string Nombre_comercial { get; set; }
        public string Domicilio { get; set; }
        public int Codigo_postal { get; set; }
        public string Localidad { get; set; }
        public string Provincia { get; set; }
        public string Email { get; set; }
        public int Telefono { get; set; }
        public string Cif { get; set; }
        /// <summary>
        /// Tarifa and Tipo_iva are plain integers, and no range is enforced here.
        /// </summary>
        public int Tarifa { get; set; }
        public int Tipo_iva { get; set; }
        /// <summary>
        /// Unique adds a unique index. Rows inserted without setting Codigo all carry 0, so only
        /// one of them can exist.
        /// </summary>
        [Unique]
        public int Codigo { get; set; }
        public double Descuento { get; set; }
        public string Envio { get; set; }
        public string SmartCardID { get; set; }
        public double ClieLon { get; set; }
        public double ClieLat { get; set; }
    }
}
