using System.Threading.Tasks;

namespace BmConnect
{
    /// <summary>
    /// One relay server connection.
    /// </summary>
    public interface IBmConnectHandler
    {
        bool IsConnected { get; }

        Task<bool> SetAcmeChallengeAsync(string token, string keyAuthorization);
    }
}
