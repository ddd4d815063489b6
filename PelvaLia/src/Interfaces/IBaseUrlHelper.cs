namespace PelvaLia.Interfaces
{
    public interface IBaseUrlHelper
    {
        /// <summary>
        /// Platform-Specific logic
        /// </summary>
        /// <returns></returns>
        string Get();
    }
}
