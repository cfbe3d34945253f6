/*
 * Holds an account id and a timestamp as an account extension. It is built either from JSON or
 * from an id stamped with the current local time, and it is written back through the serialization
 * writer. The setters raise the modified event, but the JSON constructor assigns the fields
 * directly and raises none.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System;
using System.Text;
using BosMon.UserManagement;
using BosMon.Data.Serialization;

sealed class AccountActivity : AccountExtension
{
    private long mAccountId = 0;
    private DateTime mTimestamp;

    public AccountActivity(JsonObject json) : base(ResourceStrings2.GetString(694523756))
    {
        mAccountId = long.Parse(json[ResourceStrings2.GetString(694523773)].ToString());
        // The stored value counts whole seconds from DateTime.MinValue, not Unix time: 30 becomes
        // 300,000,000 ticks. The result has Kind Unspecified.
        mTimestamp = new DateTime(long.Parse(json[ResourceStrings2.GetString(694523764)].ToString()) * TimeSpan.TicksPerSecond);
    }
    public AccountActivity(long accountId) : base(ResourceStrings2.GetString(694523756))
    {
        SetAccountId(accountId);
        SetTimestamp(DateTime.Now);
    }

    public DateTime Timestamp()
    {
        return mTimestamp;
    }

    public void SetTimestamp(DateTime value)
    {
        mTimestamp = value;
        RaiseModifiedEvent(this);
    }

    public long AccountId()
    {
        return mAccountId;
    }

    public void SetAccountId(long value)
    {
        mAccountId = value;
        RaiseModifiedEvent(this);
    }

    public override void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo additionalInfo)
    {
        writer.Begin();

        {
            writer.Write(ResourceStrings2.GetString(694523773), mAccountId);
            // Integer division drops sub-second ticks, so 15,000,000 ticks (1.5 s) is written as 1
            // and reads back as exactly one second.
            writer.Write(ResourceStrings2.GetString(694523764), mTimestamp.Ticks / TimeSpan.TicksPerSecond);
        }

        writer.End();
    }
}
