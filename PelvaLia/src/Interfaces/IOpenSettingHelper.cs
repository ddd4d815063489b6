namespace PelvaLia.Interfaces
{
    /// <summary>
    /// 平台相关打开设置页操作
    /// </summary>
    public interface IOpenSettingHelper
    {
        /// <summary>
        /// 打开位置信息来源设置
        /// </summary>
        void OpenPlacemarkSourceSetting();
    }
}
