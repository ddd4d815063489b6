namespace PelvaLia.Helpers
{
    public enum UserPlacemark
    {
        /// <summary>
        /// 境内
        /// </summary>
        InLand,
        /// <summary>
        /// 境外
        /// </summary>
        Overseas,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown,
        /// <summary>
        /// 功能未授权
        /// </summary>
        FeatureNotEnabled,
        /// <summary>
        /// 访问权限不够
        /// </summary>
        NoPermission = 3,
        China = InLand,
        Domestic = InLand,
        AbroadProject = Overseas,
        NotOpen = FeatureNotEnabled
    }
}
