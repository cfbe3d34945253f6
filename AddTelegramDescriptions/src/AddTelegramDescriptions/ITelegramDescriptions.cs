using System.Windows.Forms;

using BosMon.Data.Descriptions;

namespace AddTelegramDescriptions
{
    /// <summary>
    /// Interface to provide the descriptions data.
    /// </summary>
    public interface ITelegramDescriptions
    {
        /// <summary>
        /// Show the editor for the ZVEI descriptions.
        /// </summary>
        /// <param name="item">Not used.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditZveiDescription( ZveiDescription item );
        /// <summary>
        /// Show the editor for the ZVEI descriptions.
        /// </summary>
        /// <param name="key">ZVEI key.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditZveiDescription( string key );
        /// <summary>
        /// Show the editor for the ZVEI descriptions.
        /// </summary>
        /// <param name="key">ZVEI key.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditZveiDescription( uint key );

        /// <summary>
        /// Show the editor for the FMS descriptions.
        /// </summary>
        /// <param name="item">Not used.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditFmsFzgDescription( FmsFzgDescription item );
        /// <summary>
        /// Show the editor for the FMS descriptions.
        /// </summary>
        /// <param name="key">FMS vehicle ID.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditFmsFzgDescription( string key );

        /// <summary>
        /// Show the editor for the POCSAG descriptions.
        /// </summary>
        /// <param name="item">Not used.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditPocsagNumberDescription( PocsagAddressDescription item );
        /// <summary>
        /// Show the editor for the POCSAG descriptions.
        /// </summary>
        /// <param name="key">POCSAG number.</param>
        /// <param name="func">POCSAG function.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditPocsagNumberDescription( string key, string func );
        /// <summary>
        /// Show the editor for the POCSAG descriptions.
        /// </summary>
        /// <param name="key">POCSAG number.</param>
        /// <param name="func">POCSAG function.</param>
        /// <returns>True, if changes were made.</returns>
        bool EditPocsagNumberDescription( uint key, uint func );

        /// <summary>
        /// Get the ZVEI description for the given key.
        /// </summary>
        /// <param name="key">ZVEI key.</param>
        /// <returns>ZVEI description.</returns>
        ZveiDescription Get( string key );
        /// <summary>
        /// Get the ZVEI description for the given key.
        /// </summary>
        /// <param name="key">ZVEI key.</param>
        /// <returns>ZVEI description.</returns>
        ZveiDescription Get( uint key );

        /// <summary>
        /// Get the POCSAG description for the given key and function.
        /// </summary>
        /// <param name="key">POCSAG number.</param>
        /// <param name="func">POCSAG function.</param>
        /// <returns>POCSAG description.</returns>
        PocsagDescription Get( string key, string func );
        /// <summary>
        /// Get the POCSAG description for the given key and function.
        /// </summary>
        /// <param name="key">POCSAG number.</param>
        /// <param name="func">POCSAG function.</param>
        /// <returns>POCSAG description.</returns>
        PocsagDescription Get( uint key, uint func );

        /// <summary>
        /// Get the FMS description for the given key, status and information.
        /// </summary>
        /// <param name="key">FMS key.</param>
        /// <param name="status">FMS status.</param>
        /// <param name="info">FMS information.</param>
        /// <returns>FMS description.</returns>
        FmsDescription Get( uint key, uint status, uint info );
        /// <summary>
        /// Get the FMS description for the given key, status and information.
        /// </summary>
        /// <param name="key">FMS key.</param>
        /// <param name="status">FMS status.</param>
        /// <param name="info">FMS information.</param>
        /// <returns>FMS description.</returns>
        FmsDescription Get( string key, string status, string info );

        /// <summary>
        /// Get the FMS direction description.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>FMS direction description.</returns>
        FmsDirectionDescription GetFmsDirectionDescription( uint key );

        /// <summary>
        /// Get the FMS status description.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <returns>FMS status description.</returns>
        FmsStatusDescription GetFmsStatusDescription( uint key );

        /// <summary>
        /// Get the preferences FMS description records.
        /// </summary>
        Prefs.IFmsDescriptionRecords FmsDescriptionRecords { get; }

        /// <summary>
        /// Get the preferences POCSAG description records.
        /// </summary>
        Prefs.IPocsagDescriptionRecords PocsagDescriptionRecords { get; }

        /// <summary>
        /// Get the preferences ZVEI description records.
        /// </summary>
        Prefs.IZveiDescriptionRecords ZveiDescriptionRecords { get; }
    }
}
