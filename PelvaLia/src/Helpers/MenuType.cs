/*
 * Enumerates menu kinds; each value is its position counting from zero.
 */
namespace PelvaLia.Helpers
{
    public enum MenuType
    {
        Main,
        AnalysisVisit,
        AnalysisListing,
        AnalysisSales,
        AnalysisSKU,
        FunctionListing,
        Delivery
    }
}
