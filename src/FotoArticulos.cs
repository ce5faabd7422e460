/*
 * SQLite-net row with an auto-numbered ID that links a codigo string to two image strings,
 * imagensql and imgruta, plus Envio.
 */
using SQLite;
using Xamarin.Forms;
using System.Data.SqlClient;

using Xamarin.Essentials;
namespace AlmeBex
{
    public class FotoArticulos
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string codigo { get; set; }
        public string imagensql { get; set; }
        public string imgruta { get; set; }
        public string Envio { get; set; }
    }
}
