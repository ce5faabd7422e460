using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlmeBex.Views
{  
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AltaTrafico : ContentPage
    {

        public AltaTrafico()
        {
            // InitializeComponent creates FechaEntry and MatriculaEntry; use them only after it.
            InitializeComponent();
        }
    }
}
