namespace TetraInput.Models
{
    /// <summary>
    /// Interface für Enhanced Call Reports
    /// </summary>
    public interface IEnhancedCallReport : IATBase
    {
        /// <summary>
        /// Identifikator des EC-Reports
        /// </summary>
        string Identifier { get; }

        /// <summary>
        /// Wert des EC-Reports
        /// </summary>
        string Value { get; }
    }
}
