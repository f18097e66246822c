using System;

namespace UnrealFrontend
{
	class Program
	{
		/**
		 * Serves files to the runtime loader until Enter is pressed or standard input ends.
		 */
		static void Main()
		{
			FileServer Server = new FileServer();
			Console.WriteLine("Serving files on port 41899; press Enter to stop.");
			Console.ReadLine();
			Server.Dispose();
		}
	}
}
