/// <summary>The integration's cache; only its maximum age is set (nothing stores into it yet).</summary>
internal sealed class ExpiringCache {
	private int maxAge;

	public void SetMaxAge(int value) {
		maxAge = value;
	}
}
