namespace PelvaLia.Interfaces
{
    using System.Collections.Generic;
    using Models.System;

    public interface IAppMarketManager
    {
        /// <summary>
        ///  获取可用应用市场列表
        /// </summary>
        /// <returns></returns>
        List<AppMarketEntity> GetAppMarkets();

        /// <summary>
        /// 检查应用市场是否可用
        /// </summary>
        /// <param name="packageName"></param>
        /// <returns></returns>
        bool IsAvilible(string packageName);

        /// <summary>
        /// 打开指定应用市场下载指定应用
        /// </summary>
        /// <param name="appPackage"></param>
        /// <param name="appMarketPackage"></param>
        void LaunchAppDetail(string appPackage, string appMarketPackage);

        /// <summary>
        /// 打开指定应用市场下载当前应用
        /// </summary>
        /// <param name="appMarketPackage"></param>
        void LaunchAppDetail(string appMarketPackage);
    }
}
