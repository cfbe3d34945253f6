using System;
using System.Net;

/// <summary>
/// A service request that does not support creating web requests.
/// </summary>
internal sealed class NullWebRequestCreator : ServiceRequest
{
    #region Methods

    /// <summary>
    /// Overrides to throw a NotSupportedException when called.
    /// </summary>
    /// <param name="postData">the data to post with the request.</param>
    /// <returns>a <see cref="WebRequest"/> to use.</returns>
    /// <exception cref="System.NotSupportedException">if called.</exception>
    public override WebRequest GetWebRequest(out byte[] postData)
    {
        // Every call throws, so callers must never ask this service request for a web request.
        throw new NotSupportedException();
    }

    #endregion Methods
}
