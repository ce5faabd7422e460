using System.Collections.ObjectModel;
using AlmeBex.Models;
using Xamarin.Forms;

namespace AlmeBex.ViewModels
{
    /// <summary>
    /// Feeds the ItemsListView of ItemsPage, whose layout the nearby-customer list replaces on
    /// screen, so there is nothing to load.
    /// </summary>
    public class ItemsViewModel
    {
        public ObservableCollection<Item> Items { get; } = new ObservableCollection<Item>();
        public Command LoadItemsCommand { get; } = new Command(() => { });
        public bool IsBusy { get; set; }
    }
}
