using System.Collections.Concurrent;

namespace ResponseManager
{
    /// <summary>
    /// Specifies the status of a received response.
    /// </summary>
    public enum RESPONSE_STATUS1
    {


        /// <summary>
        /// None
        /// </summary>
        None,
        /// <summary>
        /// Available
        /// </summary>
        Available,
        /// <summary>
        /// Not available
        /// </summary>
        NotAvail,
        /// <summary>
        /// Delayed
        /// </summary>
        Delayed,
    }
}
