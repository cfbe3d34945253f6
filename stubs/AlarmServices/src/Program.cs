// Starts both stand-ins for a user: AlarmServices.exe GROUPPORT BOARDPORT APIKEY [IDENTIFIER=NAME ...] serves the
// group-alarm service (the key and its groups) and the operations board on 127.0.0.1 until Enter is pressed.
using System;
using System.Linq;

namespace StandInRemote {
	public static class Program {
		public static void Main(string[] args) {
			using (var groups = new GroupAlarmService(args[2], args.Skip(3).Select(a => a.Split('=')).ToDictionary(a => a[0], a => a[1]), int.Parse(args[0])))
			using (var board = new OperationsBoard(int.Parse(args[1]))) {
				Console.WriteLine("group-alarm service: " + groups.BaseUrl + ", operations board: " + board.BaseUrl + " (Enter ends)");
				Console.ReadLine();
			}
		}
	}
}
