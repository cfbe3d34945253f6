/// <summary>
/// State of a bot job or result of a command. The jobs' own transitions (Activate, Resume, Suspend, Finish, Fail)
/// and the states their observers handle are the same states under two names.
/// </summary>
internal enum CommandResult {
	InProgress = 1,
	Active = InProgress,
	WaitingForUserReply = 2,
	Resumed = WaitingForUserReply,
	Deferred = 3,
	Suspended = Deferred,
	Completed = 4,
	Finished = Completed,
	Aborted = 5,
	Failed = Aborted,
	TimedOut = 6,
	Answered = 7
}
