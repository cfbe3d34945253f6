namespace PelneNor.RepeatitionHandling
{
    /// <summary>
    /// Specifies the different modes of repeatition handling
    /// </summary>
    public enum REPEATITION_MODE
    {
        /// <summary>
        /// All telegrams with equal RICs are grouped together
        /// </summary>
        RicEqual,

        /// <summary>
        /// All telegrams with equal RICs and equal or shorter length are grouped together
        /// </summary>
        RicEqualMessageLessOrEqual,

        /// <summary>
        /// Only the telegram with the best RSSI value is returned
        /// </summary>
        BestTelegram,
    }
}
