/*
 * Plain holder pairing a table row with its response status, a name and an enabled flag.
 */
using XPTable.Models;

internal sealed class ResponseRow
{
	private Row account;
	private ResponseStatusEntry status;
	private string name;
	private bool enabled;
	public Row GetAccount()
	{
		return account;
	}
	public void SetAccount(Row row)
	{
		account = row;
	}
	public ResponseStatusEntry GetStatus()
	{
		return status;
	}
	public void SetStatus(ResponseStatusEntry entry)
	{
		status = entry;
	}
	public string GetName()
	{
		return name;
	}
	public void SetName(string text)
	{
		name = text;
	}
	/// <summary>
	/// Returns null when no status is set; otherwise returns the status entry's number.
	/// </summary>
	public int? GetResponseStatusId()
	{
		return status?.Value;
	}
	public bool IsEnabled()
	{
		return enabled;
	}
	public void SetEnabled(bool value)
	{
		enabled = value;
	}
}
