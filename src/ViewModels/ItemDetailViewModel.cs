/*
 * Wraps one item for the detail page, which reads it when built.
 */
using AlmeBex.Models;

namespace AlmeBex.ViewModels
{
    public class ItemDetailViewModel
    {
        public Item Item { get; }

        public ItemDetailViewModel(Item item)
        {
            Item = item;
        }
    }
}
