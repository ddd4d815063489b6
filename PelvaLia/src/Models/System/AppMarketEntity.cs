/*
 * Plain data holder pairing a name with a package name, both starting empty.
 */
namespace PelvaLia.Models.System
{
    public class AppMarketEntity
    {

        public string Name { get; set; } = string.Empty;

        public string PackageName { get; set; } = string.Empty;
    }
}
