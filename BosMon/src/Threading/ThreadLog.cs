namespace BosMon.Threading {
	/// <summary>Starts a logged piece of work that runs on the current thread.</summary>
	public static class ThreadLog {
		public static ThreadItem Create(string name) {
			return new ThreadItem(name);
		}
	}
}
