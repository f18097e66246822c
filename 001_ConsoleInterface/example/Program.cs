using System;
using System.Runtime.InteropServices;
using ConsoleInterface;

namespace ConsoleInterfaceExample
{
	/// <summary>
	/// Hands console output and a crash report to handlers of the library's callback types.
	/// </summary>
	class Program
	{
		static void Main()
		{
			OutputHandlerDelegate OutputHandler = (sender, e) => Console.WriteLine("[" + sender + "] " + e.Message);
			OutputHandler("Target", new OutputEventArgs("Loading map Entry"));
			OutputHandler("Target", new OutputEventArgs("Map loaded"));

			CrashCallbackDelegate CrashHandler = (GameNamePtr, CallStackPtr, MiniDumpLocationPtr) =>
			{
				// The pointers are only valid during the call, so they become text here.
				Console.WriteLine("Crash in " + Marshal.PtrToStringUni(GameNamePtr));
				Console.WriteLine("Call stack: " + Marshal.PtrToStringUni(CallStackPtr));
				Console.WriteLine("Dump: " + Marshal.PtrToStringUni(MiniDumpLocationPtr));
			};
			IntPtr GameName = Marshal.StringToHGlobalUni("ExampleGame");
			IntPtr CallStack = Marshal.StringToHGlobalUni("GameLoop::Tick <- main");
			IntPtr MiniDumpLocation = Marshal.StringToHGlobalUni("Crashes/ExampleGame.dmp");
			CrashHandler(GameName, CallStack, MiniDumpLocation);
			Marshal.FreeHGlobal(GameName);
			Marshal.FreeHGlobal(CallStack);
			Marshal.FreeHGlobal(MiniDumpLocation);
		}
	}
}
