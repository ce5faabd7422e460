/*
 * Carries no SQLite attributes, so nothing here marks a key. It groups Codigo and Descripcion with
 * doubles for Precio, Iva, Rec, Descuento and the three P_V fields, plus the string imgruta and
 * Altura values.
 */
using SQLite;

using System.Data.SqlClient;
using Xamarin.Essentials;

namespace AlmeBex
{
    public class ArticuloC
    {

        public string Codigo { get; set; }
        public string Descripcion { get; set; }
        public double Precio { get; set; }
        public double Iva { get; set; }
        public double Rec { get; set; }
        public double Descuento { get; set; }
        public int TIVA { get; set; }
        public string imgruta { get; set; }
        public double P_V_1 { get; set; }
        public double P_V_2 { get; set; }
        public double P_V_3 { get; set; }

        public string Altura { get; set; }
    }
}
