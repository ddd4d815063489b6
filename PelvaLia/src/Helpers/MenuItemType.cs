/*
 * Lists the app's menu entries; each member's value is its position counting from zero.
 */
namespace PelvaLia.Helpers
{
    public enum MenuItemType
    {
        OverView,
        Visit,
        Listing,
        Sale,
        Message,
        EbayMsg,
        Shipped,
        Feedback,
        Setting,
        Comment,
        CheckForVersionUpdates,
        About
    }
}
