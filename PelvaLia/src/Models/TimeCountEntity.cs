/*
 * A count paired with a time label held as text.
 */
namespace PelvaLia.Models
{
    public class TimeCountEntity
    {
        public string Time { get; set; }

        public int Count { get; set; }
    }
}
