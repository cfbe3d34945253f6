/*
 * Maps command text to its handler and finds the first handler whose command text begins a given
 * string; both lookups scan every registered handler.
 */
using System.Collections.Generic;

internal sealed class CommandRegistry
{
	private Dictionary<string, CommandHandler> PossibleCommands = new Dictionary<string, CommandHandler>();

	public CommandRegistry()
	{
	}

	public void Register(CommandHandler command)
	{
		// Dictionary.Add throws on a duplicate key, so two handlers cannot share the same command
		// text.
		PossibleCommands.Add(command.GetCommand(), command);
	}

	public void RegisterAll(CommandHandler[] commands)
	{
		foreach (var command in commands)
			Register(command);
	}

	public CommandHandler FindByPrefix(string iValue)
	{
		foreach (var cm in PossibleCommands.Values)
			if (iValue.StartsWith(cm.GetCommand()))
				return cm;

		return null;
	}

	public bool TryFind(string iText, out CommandHandler command)
	{
		foreach (var cm in PossibleCommands.Values)
			if (iText.StartsWith(cm.GetCommand()))
			{
				command = cm;
				return true;
			}

		command = null;
		return false;
	}
}
