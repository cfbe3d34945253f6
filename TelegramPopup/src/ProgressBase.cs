/// <summary>
/// Holds done and cancelled flags, a position and a retry count behind virtual accessors. Here the
/// flags can only be set, never cleared, and the retry count is only read.
/// </summary>
internal class ProgressBase
{
	protected bool IsDone;
	protected bool IsCancelled;
	protected long Position;
	protected int RetryCount;

	public virtual bool GetIsDone()
	{
		return this.IsDone;
	}

	public virtual bool GetIsCancelled()
	{
		return this.IsCancelled;
	}

	public virtual long GetPosition()
	{
		return this.Position;
	}

	public virtual void SetPosition(long value)
	{
		this.Position = value;
	}

	public virtual void MarkDone()
	{
		this.IsDone = true;
	}

	public virtual void MarkCancelled()
	{
		this.IsCancelled = true;
	}

	public int GetRetryCount()
	{
		return this.RetryCount;
	}
}
