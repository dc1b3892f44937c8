/*
 * One context menu entry: a command and whether it is enabled. The single-argument constructor
 * makes the entry enabled.
 */
namespace QUAREVIA.Options.OptionWindow.UI.Contract
{
	public sealed class OptionWindowContextMenuItemData
	{
		public OptionWindowContextMenuItemData(OptionWindowCommand command)
			:
			this(command, true)
		{
		}

		public OptionWindowContextMenuItemData(OptionWindowCommand command, bool isEnabled)
		{
			Command = command;
			IsEnabled = isEnabled;
		}

		public OptionWindowCommand Command { get; private set; }

		public bool IsEnabled { get; private set; }
	}
}
