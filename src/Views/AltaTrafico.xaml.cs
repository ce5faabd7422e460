/*
 * Page that saves a new trip by giving it the next ID, storing its date and plate through
 * App.Database, then returning to the previous page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{  
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltaTrafico : ContentPage
    {

        public AltaTrafico()
        {
            InitializeComponent();
        }

        async void GuardarTrafico(object sender, System.EventArgs e)
        {
            // Trafico.ID has no AutoIncrement: the trip takes the next number after the highest.
            int id;
            // Any exception from the lookup or from reading its ID sends numbering to 1; a highest
            // ID of 7 gives 8.
            try { id = (await App.Database.GetUltTraficoAsync()).ID + 1; } catch { id = 1; }
            await App.Database.SaveTraficoAsync(new Trafico
            {
                ID = id,
                Fecha = FechaEntry.Date,
                Matricula = MatriculaEntry.Text
            });
            // Runs only after the save has been awaited.
            await Navigation.PopAsync();
        }
    }
}
