namespace PelneNor.Gui
{
	/// <summary>
	/// The source id RangeAlarmManager.CheckConfiguration checks a configuration under when no source is bound yet (0, as
	/// its configuration overload passes).
	/// </summary>
	internal static class ProcessingMode
	{
		public const int Normal = 0;
	}
}
