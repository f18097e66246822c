/*
 * Declares enums for target state, crash-dump depth and profile kind, plus delegate signatures for
 * output events and native callbacks, where the crash and TTY callbacks receive text as raw
 * pointers.
 */
using System;
using Ionic.Zip;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ConsoleInterface
{
	public enum TargetState
	{
		NotRunning,
		Rebooting,
		Running,
		Crashed,
		Asserted,
		RIP
	};

	/// <summary>
	/// How much crash data do we want
	/// </summary>
	public enum DumpType
	{
		Normal,
		WithFullMemory
	}

	public enum EProfileType
	{
		PT_Invalid				= 0,
		PT_Script				= 1,
		PT_GameTick				= 2,
		PT_RenderTick			= 3
	};

	#region Callback Functions
	public delegate void OutputHandlerDelegate(object sender, OutputEventArgs e);
	public delegate void CrashCallbackDelegate(IntPtr GameNamePtr, IntPtr CallStackPtr, IntPtr MiniDumpLocationPtr);
	public delegate void TTYOutputDelegate(IntPtr Txt);
	/// <summary>
	/// The message is marshaled as an LPWStr, a null-terminated UTF-16 string pointer, so the
	/// native caller must pass wide-character text.
	/// </summary>
	public delegate void WriteLineNativeDelegate(UInt32 TxtColor, [MarshalAs(UnmanagedType.LPWStr)] string Message);
	#endregion
}
