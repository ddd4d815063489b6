namespace PelvaLia.Interfaces
{
    using System.Threading.Tasks;

    using Helpers;

    /// <summary>
    /// Geolocation 帮助类，用来获取 Placemark。
    /// </summary>
    public interface IPlacemarkHelper
    {
        /// <summary>
        /// 通过 Geolocation 接口获取用户所在区域。
        /// </summary>
        /// <returns>
        /// 用户所在区域
        /// </returns>
        Task<UserPlacemark> GetUserPlacemarkAsync();
    }
}
