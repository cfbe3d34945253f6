/*
 * Resolves named variables from one response account, such as the user name, the status
 * description or the response time. TryGetValue ignores prefix and compares name against fixed
 * StringTable.bhu entries. A match returns true, with an empty string when no account was given.
 * Any other name returns false with a null value.
 */
using System;
using BosMon.Data.Variables;
internal sealed class ResponseVariables : NamedVariablesCollection
{
    private ResponseManager.IResponseAccount account;
    /// <summary>
    /// The base collection gets a fixed name from StringTable.bhu; account may be null, and
    /// TryGetValue then answers with empty values.
    /// </summary>
    public ResponseVariables(ResponseManager.IResponseAccount account) : base(StringTable.bhu(1770924502))
    {
        this.account = account;
    }
    public override bool TryGetValue(string prefix, string name, out string value)
    {
        if (name == StringTable.bhu(1770924516))
        {
            string str;
            if (this.account == null)
            {
                str = string.Empty;
            }
            else
            {
                ResponseManager.IResponseAccount account = this.account;
                str = account.UserAccount.UserName;
            }
            value = str;
            return true;
        }
        if (name == StringTable.bhu(1770924303))
        {
            string str2;
            if (this.account == null)
            {
                str2 = string.Empty;
            }
            else
            {
                ResponseManager.IResponseAccount account = this.account;
                str2 = account.Response.Status.Description;
            }
            value = str2;
            return true;
        }
        // Both names share this branch and format. UtcTimestamp is read as DateTime ticks; with
        // unspecified kind, ToLocalTime treats it as UTC and shifts it to the machine's time zone
        // before formatting.
        if (name == StringTable.bhu(1770924521) || name == StringTable.bhu(1770924542))
        {
            if (this.account == null)
            {
                value = string.Empty;
                return true;
            }
            DateTime dateTime = new DateTime(this.account.Response.UtcTimestamp);
            DateTime dateTime2 = dateTime.ToLocalTime();
            value = dateTime2.ToString(StringTable.bhu(1770925594));
            return true;
        }
        if (name == StringTable.bhu(1770925570))
        {
            if (this.account == null)
            {
                value = string.Empty;
                return true;
            }
            DateTime dateTime = new DateTime(this.account.Response.UtcTimestamp);
            DateTime dateTime2 = dateTime.ToLocalTime();
            value = dateTime2.ToString(StringTable.bhu(1770925616));
            return true;
        }
        if (name == StringTable.bhu(1770925590))
        {
            if (this.account == null)
            {
                value = string.Empty;
                return true;
            }
            // Dividing by 10,000,000 ticks per second gives whole seconds since the DateTime
            // origin in year 1; for example 25,000,000 ticks truncates to "2".
            value = (this.account.Response.UtcTimestamp / 10000000L).ToString();
            return true;
        }
        value = null;
        return false;
    }
}
