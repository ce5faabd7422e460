/*
 * Shows one item, read once when the page is built: its text as the title and its description in a
 * single label.
 */
using AlmeBex.ViewModels;
using Xamarin.Forms;

namespace AlmeBex.Views
{
    public class ItemDetailPage : ContentPage
    {
        public ItemDetailPage(ItemDetailViewModel viewModel)
        {
            Title = viewModel.Item.Text;
            Content = new Label { Text = viewModel.Item.Description };
        }
    }
}
