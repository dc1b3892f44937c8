/*
 * Event data pairing a requested command with its context. A null context is replaced by
 * OptionWindowActionContext.Empty, so handlers can read Context without null checks.
 */
using System;

namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public sealed class CommandExecutionRequestedEventArgs : EventArgs
	{
		public CommandExecutionRequestedEventArgs(OptionWindowCommand command, OptionWindowActionContext context)
		{
			Command = command;
			Context = context ?? OptionWindowActionContext.Empty;
		}

		public OptionWindowCommand Command { get; private set; }

		public OptionWindowActionContext Context { get; private set; }
	}
}
