/*
 * Server environments, numbered by declaration order from Development as 0 to XProduction as 3.
 */
namespace PelvaLia.Helpers
{
    /// <summary>
    /// 服务器环境
    /// </summary>
    public enum AppEnvironment
    {
        Development,
        Beta,
        Production,
        XProduction
    }
}
