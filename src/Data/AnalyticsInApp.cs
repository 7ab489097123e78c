/*
 * Plain settable properties describe one purchase; nothing here requires or checks a value, so
 * Revenue and Quantity stay zero and strings null unless the caller sets them.
 */
namespace QuavaRa
{
    /// <summary>
    /// A completed store purchase for analytics.
    /// </summary>
    public class AnalyticsInApp
    {
        #region Properties

        public string TransactionId { get; set; }
        public string Name { get; set; }
        public string SKU { get; set; }
        public string Category { get; set; }
        public double Revenue { get; set; }
        public string Currency { get; set; }
        public int Quantity { get; set; }

        #endregion
    }
}
