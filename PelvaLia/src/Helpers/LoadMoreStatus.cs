/*
 * Load states for list and page views; Default and StausDefault are distinct values, numbered 0
 * and 1.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 加载状态
    /// </summary>
    public enum LoadMoreStatus
    {
        Default,
        StausDefault,
        StausLoading,
        StausNodata,
        StausFail,
        StausEnd,
        StausError,
        StausNoPermission,
        StausNologin,
        StausNewVersionToBeAvailbe,
        StausPleaseUpgradeToNewVersion
    }
}
