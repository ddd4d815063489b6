namespace PelvaLia.Helpers
{
    /// <summary>
    /// Listing类型：新上架 / 已下架
    /// </summary>
    public enum ListingType
    {
        New = 0,
        End = 1
    }

    /// <summary>
    /// 统计周期
    /// </summary>
    public enum DateType
    {
        Day = 0,
        Week = 1,
        Month = 2
    }
}
