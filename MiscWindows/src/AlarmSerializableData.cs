/*
 * Serializes alarm data through the serialization writer. Between Begin and End it writes the
 * left-to-right status descriptions as an array, then the description text, then the account tag
 * ids when any are set. Tags and description are plain fields, filled through their setters before
 * GetSerializedData is called.
 */
using System.Linq;

using BosMon.Data.Serialization;
using BosMon.UserManagement;
using BosMon.Data.Descriptions;

sealed class AlarmSerializableData : IBosMonSerializable
{
    private AccountTag[] accountTags;
    private string description;

    public AccountTag[] AccountTags()
    {
        return accountTags;
    }

    public void SetAccountTags(AccountTag[] value)
    {
        accountTags = value;
    }

    public string Description()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    #region IBosMonSerializable Members

    public void GetSerializedData(IBosMonSerializationWriter w, IBosMonSerializationAdditionalInfo info)
    {
        w.Begin();

        // Only status descriptions whose Direction is LEFT_TO_RIGHT are written; the Where filter
        // is lazy and runs when the sequence is enumerated.
        w.WriteAsArray(StringResources.Get(835313321), AddTelegramDescriptions.AddTelegramDescriptionsPlugin.GetStatusDescriptions(true).
            Where(d => d.Direction == StatusDescription.DIRECTION.LEFT_TO_RIGHT), info);

        w.Write(StringResources.Get(835313338), Description());

        AccountTag[] ts = AccountTags();

        // A null or empty tag array writes no tag entry at all, rather than an empty list.
        if (ts != null)
        {
            if (ts.Length > 0)
            {
                w.Write(StringResources.Get(835313294), ts.Select(tag => tag.Id));
            }
        }

        w.End();
    }

    public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
    {
        return StringResources.Get(835307476);
    }

    #endregion
}
