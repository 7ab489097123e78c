namespace QuavaRa
{
    /// <summary>
    /// A custom analytics event; fields left null are not sent.
    /// </summary>
    public class AnalyticsEvent
    {
        #region Properties

        public string Category { get; set; }
        public string Action { get; set; }
        public string Label { get; set; }
        public long? Value { get; set; }
        public string Deaths { get; set; }
        public string TotalCoins { get; set; }
        public string CollectedCoins { get; set; }

        #endregion
    }
}
