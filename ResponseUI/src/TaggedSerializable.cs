/*
 * Serializes an object with an optional list of tag names and an optional array of response
 * statuses. Subclasses can override the virtual getters to supply the data. Otherwise the values
 * come from the protected setters.
 */
using System.Collections.Generic;
using BosMon.Data.Serialization;
using ResponseManager;

internal class TaggedSerializable : IBosMonSerializable
{
    private string[] tagNames;
    private IResponseStatuses statuses;

    public virtual string[] GetTagNames()
    {
        return this.tagNames;
    }

    protected virtual void SetTagNames(string[] items)
    {
        this.tagNames = items;
    }

    public virtual IResponseStatuses GetStatuses()
    {
        return this.statuses;
    }

    protected virtual void SetStatuses(IResponseStatuses items)
    {
        this.statuses = items;
    }

    public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
    {
        string[] tags = GetTagNames();
        writer.Begin();
        // An empty tag array is treated like null, and the tag field is left out entirely.
        if (tags != null && tags.Length != 0)
        {
            writer.Write(ResourceStringLoader.DecodeString(-151790564), (IEnumerable<string>)tags);
        }
        // Statuses are written as an array only when present, and the caller's additional info is
        // passed on to each status.
        if (GetStatuses() != null)
        {
            writer.WriteAsArray(ResourceStringLoader.DecodeString(-151790573), (IEnumerable<IBosMonSerializable>)GetStatuses(), additionalInfo);
        }
        writer.End();
    }

    /// <summary>
    /// The object name is fixed and does not depend on the additional info.
    /// </summary>
    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo additionalInfo)
    {
        return ResourceStringLoader.DecodeString(-151790558);
    }
}
