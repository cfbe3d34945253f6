/*
 * Holds a session token string together with the owner, rank and slot it belongs to, and an expiry
 * time derived from a lifetime in seconds. The constructor turns the lifetime into an absolute
 * local time, and IsExpired compares it with the clock. Equality and hashing use only owner, rank
 * and slot, so two tokens for the same slot compare equal even when their token strings or expiry
 * differ.
 */
using System;

/// <summary>
/// セッション情報保持クラス
/// </summary>
internal sealed class SessionToken
{

    private string token;
    /// <summary>
    /// 有効期限
    /// </summary>
    private DateTime expiry;

    /// <summary>
    /// 有効期間(秒)
    /// </summary>
    private int lifetimeSeconds;
    private int rank;
    private SessionOwner owner;
    private int slot;

    public SessionToken(SessionOwner owner, int rank, int slot, int lifetimeSeconds)
    {
        this.owner = owner;
        this.rank = rank;
        this.slot = slot;
        this.lifetimeSeconds = lifetimeSeconds;
        // int.MaxValue means no expiry and maps to DateTime.MaxValue instead of adding seconds. 0
        // sets the expiry to the current time, so IsExpired turns true as soon as the clock moves
        // past it. For example, 60 gives now plus one minute.
        if (lifetimeSeconds == int.MaxValue)
        {
            this.expiry = DateTime.MaxValue;
        }
        else if (lifetimeSeconds == 0)
        {
            this.expiry = DateTime.Now;
        }
        else
        {
            this.expiry = DateTime.Now.AddSeconds((double)lifetimeSeconds);
        }
    }

    public string GetToken()
    {
        return this.token;
    }
    public void SetToken(string a)
    {
        this.token = a;
    }
    public SessionOwner GetOwner()
    {
        return this.owner;
    }
    internal void SetOwner(SessionOwner a)
    {
        this.owner = a;
    }
    public int GetRank()
    {
        return this.rank;
    }
    internal void SetRank(int a)
    {
        this.rank = a;
    }
    public int GetSlot()
    {
        return this.slot;
    }
    internal void SetSlot(int a)
    {
        this.slot = a;
    }
    public int GetLifetimeSeconds()
    {
        return this.lifetimeSeconds;
    }
    /// <summary>
    /// Changes only the stored lifetime and does not recompute expiry; use SetExpiry as well when
    /// the two must agree.
    /// </summary>
    internal void SetLifetimeSeconds(int a)
    {
        this.lifetimeSeconds = a;
    }
    public DateTime GetExpiry()
    {
        return this.expiry;
    }
    internal void SetExpiry(DateTime a)
    {
        this.expiry = a;
    }
    public bool IsExpired()
    {
        return this.expiry < DateTime.Now;
    }
    public override bool Equals(object a)
    {
        SessionToken other = a as SessionToken;
        return (other != null && this.owner == other.owner && this.rank == other.rank && this.slot == other.slot);
    }
    public override int GetHashCode()
    {
        return this.owner.GetHashCode() ^ this.rank.GetHashCode() ^ this.slot.GetHashCode();
    }
    public override string ToString()
    {
        return string.Format("Mode = [{0}], CurrentNumOfConnections = [{1}], MaximumNumOfConnections = [{2}], Body = [{3}], LimitDate = [{4}], Period = [{5}]", new object[]
		{
			this.owner,
			this.slot,
			this.rank,
			this.token,
			this.expiry,
			this.lifetimeSeconds
		});
    }
}
