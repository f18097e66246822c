using System;

namespace ConsoleInterface
{
	/// <summary>
	/// Carries one piece of console output to an OutputHandlerDelegate.
	/// </summary>
	public class OutputEventArgs : EventArgs
	{
		public string Message { get; private set; }

		public OutputEventArgs(string Message)
		{
			this.Message = Message;
		}
	}
}
