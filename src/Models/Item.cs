/*
 * An item's text and description; the detail page shows both.
 */
namespace AlmeBex.Models
{
    public class Item
    {
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
