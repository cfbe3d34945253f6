using System;

/// <summary>
/// Serializable so the status code and action can be carried with the exception when it is
/// serialized.
/// </summary>
[Serializable]
internal sealed class CodedException : Exception
{
    private int acmeStatus;
    private string acmeAction;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="status"></param>
    /// <param name="action"></param>
    public CodedException(int status, string action) : base(string.Format("Invalid Acme Staus Code: {0} when performing action '{1}'", status, action))
    {
        acmeStatus = status;
        acmeAction = action;
    }

    /// <summary>
    /// Retrieve status code
    /// </summary>
    /// <returns></returns>
    public int GetCode()
    {
        return acmeStatus;
    }

    /// <summary>
    /// Retrieve action
    /// </summary>
    /// <returns></returns>
    public string GetDetail()
    {
        return acmeAction;
    }

    /// <summary>
    /// Called to populate a SerializationInfo instance with the data needed to serialize the target object.
    /// </summary>
    /// <param name="info"><see cref="System.Runtime.Serialization.SerializationInfo"/>.</param>
    /// <param name="context"><see cref="System.Runtime.Serialization.StreamingContext"/>.</param>
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        if (info == null)
        {
            throw new ArgumentNullException("info");
        }

        // The keys "Error" and "Action" must match whatever reads them back during
        // deserialization.
        info.AddValue("Error", acmeStatus);
        info.AddValue("Action", acmeAction);

        // The base call adds the standard exception fields after the custom values.
        base.GetObjectData(info, context);
    }
}
