using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.IO;

namespace UnrealFrontend
{
	/// <summary>
	/// Implements a simple text file server to be used by the runtime loader. It replies to a few requests on port 41899: gets file, gets file time, gets file list and gets file size.
	/// </summary>
	class FileServer
	{
		/** The default file-serving port. */
		private const int FileServingPort = 41899;

		/** The file-serving thread. */
		private Thread ServerThread;

		/** Whether the server thread should quit. */
		private static bool bShouldQuitServer;

		/**
		 * Constructor. Spawns the file-serving thread.
		 */
		public FileServer()
		{
			ServerThread = new Thread(ServerThreadProc);
			ServerThread.Start();
		}

		/**
		 * Disposes of the file server by telling the server thread to quit.
		 */
		public void Dispose()
		{
			// This only sets the shared static flag. The listener stops within about 10 ms, and
			// connected clients keep being served.
			bShouldQuitServer = true;
		}

		/**
		 * Reads the uncompressed file size for a compressed file. Uncompressed size files are stored next to the compressed file (for example "foo.ucas.uncompressed_size")
		 * 
		 * @param	Filename	Filename to get the uncompressed size for
		 * @return	int			The uncompressed file size, or -1 if the uncompressed size file was not found
		 */
		static int GetUncompressedFileSize(string Filename)
		{
			Filename += ".uncompressed_size";
			FileInfo Info = new FileInfo(Filename);
			if (Info.Exists && IsInServedFolder(Filename))
			{
				using (StreamReader FileReader = new StreamReader(Filename))
				{
					string Contents = FileReader.ReadToEnd();
					// Contents that are not an integer throw, which ends the client connection in
					// PerClientThreadProc.
					return Int32.Parse(Contents);
				}
			}
			return -1;
		}

		/**
		 * Whether a requested name lies in the served folder: the one above the working folder, where the loader's paths lead once shortened.
		 *
		 * @param	Name	File or folder name as requested
		 * @return	bool	True if the name is the served folder or lies inside it
		 */
		static bool IsInServedFolder(string Name)
		{
			// This resolves against the current working folder, so changing that folder moves what
			// is served.
			string ServedFolder = Path.GetFullPath(".." + Path.DirectorySeparatorChar);
			// Both sides end in a separator, so the served folder itself matches while a sibling
			// like "C:\AB\" does not match "C:\A\". The comparison is ordinal, so a difference in
			// case counts as outside.
			return (Path.GetFullPath(Name) + Path.DirectorySeparatorChar).StartsWith(ServedFolder, StringComparison.Ordinal);
		}

		/**
		 * Handles a file contents request from a loader.
		 * 
		 * @param	ClientStream	The client stream
		 */
		static void HandleSendFileCommand(NetworkStream ClientStream)
		{
			byte[] TempBuffer = new byte[1024];
			byte[] FileBuffer = new byte[1024 * 1024];

			ClientStream.Read(TempBuffer, 0, 4);
			int FileNameLen = BitConverter.ToInt32(TempBuffer, 0);
			ClientStream.Read(TempBuffer, 0, FileNameLen);
			string FileName = System.Text.Encoding.ASCII.GetString(TempBuffer, 0, FileNameLen);
			// Each non-overlapping "..\..\" becomes "..\", so a path the loader builds two levels
			// up resolves against the served folder.
			FileName = FileName.Replace("..\\..\\", "..\\");

			FileInfo Info = new FileInfo(FileName);
			bool bServeFile = Info.Exists && IsInServedFolder(FileName);

			// Serve back the time stamp.
			long FileTime = -1;
			if (bServeFile)
			{
				// Local write time converted to a Windows file time, in 100 ns ticks since 1601
				// UTC.
				FileTime = File.GetLastWriteTime(FileName).ToFileTime();
			}
			// The 8-byte time stamp is always sent, as -1 for a missing or outside file. After -1
			// the server reads nothing more for this request.
			byte[] FileTimeBytes = BitConverter.GetBytes(FileTime);
			ClientStream.Write(FileTimeBytes, 0, FileTimeBytes.Length);

			// Exit early if this file doesn't exist or lies outside the served folder.
			if (!bServeFile)
			{
				return;
			}

			// Read whether the client wants the file contents.
			ClientStream.Read(TempBuffer, 0, 4);
			// Only 0 skips the contents; any other value asks for them.
			int bGetFile = BitConverter.ToInt32(TempBuffer, 0);
			// Don't serve back the file contents if the client just needs the time stamp.
			if (0 == bGetFile)
			{
				return;
			}

			// Serve back the file size.
			int FileSize = (int)Info.Length;
			// The size goes first, so the client knows how many content bytes follow.
			byte[] FileSizeBytes = BitConverter.GetBytes(FileSize);
			ClientStream.Write(FileSizeBytes, 0, FileSizeBytes.Length);

			// Load and serve the file contents.
			using (FileStream Stream = new FileStream(FileName, FileMode.Open, FileAccess.Read))
			{
				int RemainingSize = FileSize;
				while (RemainingSize > 0)
				{
					// The file is sent in chunks of at most 1 MB; a 2.5 MB file goes as 1 MB, 1
					// MB, then 0.5 MB.
					int ThisTime = Math.Min(RemainingSize, FileBuffer.Length);
					Stream.Read(FileBuffer, 0, ThisTime);
					ClientStream.Write(FileBuffer, 0, ThisTime);
					RemainingSize -= ThisTime;
				}
			}
		}

		/**
		 * Handles a file list request from a loader.
		 * 
		 * @param	ClientStream	The client stream
		 */
		static void HandleFindFilesCommand(NetworkStream ClientStream)
		{
			byte[] TempBuffer = new byte[1024];

			ClientStream.Read(TempBuffer, 0, 4);
			int Flags = BitConverter.ToInt32(TempBuffer, 0);
			// Bit 1 asks for files and bit 2 for folders; 3 asks for both.
			bool bFindFiles = (Flags & 1) != 0;
			bool bFindDirs = (Flags & 2) != 0;

			ClientStream.Read(TempBuffer, 0, 4);
			int FileNameLen = BitConverter.ToInt32(TempBuffer, 0);
			ClientStream.Read(TempBuffer, 0, FileNameLen);
			string FileName = System.Text.Encoding.ASCII.GetString(TempBuffer, 0, FileNameLen);
			FileName = FileName.Replace("..\\..\\", "..\\");

			// The last segment is the search pattern, so "..\Content\*.upk" searches "..\Content"
			// for "*.upk".
			string Dir = Path.GetDirectoryName(FileName);
			string File = Path.GetFileName(FileName);

			string[] Files = null;
			if (bFindFiles)
			{
				try
				{
					// A folder outside the served folder, a missing folder or a bad pattern all
					// give no results instead of ending the connection.
					Files = IsInServedFolder(Dir) ? Directory.GetFiles(Dir, File) : null;
				}
				catch (Exception)
				{
					Files = null;
				}
			}

			string[] Dirs = null;
			if (bFindDirs)
			{
				try
				{
					Dirs = IsInServedFolder(Dir) ? Directory.GetDirectories(Dir, File) : null;
				}
				catch (Exception)
				{
					Dirs = null;
				}
			}

			int TotalCount = ((Files != null) ? Files.Length : 0) + ((Dirs != null) ? Dirs.Length : 0);

			// Serve back the number of find results.
			byte[] CountBytes = BitConverter.GetBytes(TotalCount);
			// The count comes first, then all files, then all folders, each as size, uncompressed
			// size, name length and name.
			ClientStream.Write(CountBytes, 0, CountBytes.Length);
			if (Files != null)
			{
				foreach (string Found in Files)
				{
					FileInfo Info = new FileInfo(Found);

					// Serve back the file data
					byte[] LenBytes = BitConverter.GetBytes((int)Info.Length);
					ClientStream.Write(LenBytes, 0, LenBytes.Length);
					// This is -1 when no ".uncompressed_size" file sits beside the found file.
					byte[] UncompressedLenBytes = BitConverter.GetBytes(GetUncompressedFileSize(Found));
					ClientStream.Write(UncompressedLenBytes, 0, UncompressedLenBytes.Length);

					string FoundTrim = Path.GetFileName(Found);
					// ASCII gives one byte per character, so the character count equals the byte
					// count written next.
					byte[] FileNameLenBytes = BitConverter.GetBytes(FoundTrim.Length);
					ClientStream.Write(FileNameLenBytes, 0, FileNameLenBytes.Length);
					byte[] FileNameBytes = System.Text.Encoding.ASCII.GetBytes(FoundTrim);
					ClientStream.Write(FileNameBytes, 0, FileNameBytes.Length);
				}
			}
			if (Dirs != null)
			{
				foreach (string Found in Dirs)
				{
					// A folder is marked by -1 in both size fields.
					byte[] LenBytes = BitConverter.GetBytes(-1);
					ClientStream.Write(LenBytes, 0, LenBytes.Length);
					ClientStream.Write(LenBytes, 0, LenBytes.Length);

					string FoundTrim = Path.GetFileName(Found);
					byte[] FileNameLenBytes = BitConverter.GetBytes(FoundTrim.Length);
					ClientStream.Write(FileNameLenBytes, 0, FileNameLenBytes.Length);
					byte[] FileNameBytes = System.Text.Encoding.ASCII.GetBytes(FoundTrim);
					ClientStream.Write(FileNameBytes, 0, FileNameBytes.Length);
				}
			}
		}

		/**
		 * Handles file size request from a loader.
		 * 
		 * @param	ClientStream	The client stream
		 */
		static void HandleFileSizeCommand(NetworkStream ClientStream)
		{
			byte[] TempBuffer = new byte[1024];

			ClientStream.Read(TempBuffer, 0, 4);
			int Flags = BitConverter.ToInt32(TempBuffer, 0);
			// Only exactly 1 asks for the uncompressed size; any other value gives the size on
			// disk.
			bool bUncompressed = Flags == 1;

			ClientStream.Read(TempBuffer, 0, 4);
			int FileNameLen = BitConverter.ToInt32(TempBuffer, 0);
			ClientStream.Read(TempBuffer, 0, FileNameLen);
			string FileName = System.Text.Encoding.ASCII.GetString(TempBuffer, 0, FileNameLen);
			FileName = FileName.Replace("..\\..\\", "..\\");

			int Size = -1;
			if (bUncompressed)
			{
				Size = GetUncompressedFileSize(FileName);
			}
			else
			{
				FileInfo Info = new FileInfo(FileName);
				if (Info.Exists && IsInServedFolder(FileName))
				{
					Size = (int)Info.Length;
				}
			}

			// Serve back the file data
			byte[] CountBytes = BitConverter.GetBytes(Size);
			ClientStream.Write(CountBytes, 0, CountBytes.Length);
		}

		/**
		 * The TCP server thread proc.
		 */
		static void ServerThreadProc()
		{
			TcpListener Server = new TcpListener(IPAddress.Any, FileServingPort);

			try
			{
				Server.Start();
			}
			catch (Exception)
			{
				// If the port cannot be bound, the thread ends and nothing is served.
				return;
			}

			while (!bShouldQuitServer)
			{
				// Pending is polled with a 10 ms sleep so the quit flag is rechecked, which a
				// blocking AcceptSocket would not allow.
				if (Server.Pending())
				{
					Socket Client = Server.AcceptSocket();
					Thread ClientThread = new Thread(PerClientThreadProc);
					ClientThread.Start(Client);
				}
				else
				{
					Thread.Sleep(10);
				}
			}
			Server.Stop();
		}

		/**
		 * Serves a client.
		 * 
		 * @param	Data	The socket object
		 */
		static void PerClientThreadProc(object Data)
		{
			// The stream owns the socket, so closing the stream closes the socket too.
			NetworkStream ClientStream = new NetworkStream(Data as Socket, true);

			byte[] Buffer = new byte[16];

			bool bExitThread = false;

			while (!bExitThread)
			{
				try
				{
					int ReadBytes = ClientStream.Read(Buffer, 0, 4);
					// A short read, including 0 when the peer closes, ends this client.
					if (ReadBytes != 4)
					{
						bExitThread = true;
						continue;
					}

					int Command = BitConverter.ToInt32(Buffer, 0);
					// An unknown command is ignored, and the next 4 bytes are read as a new
					// command.
					switch (Command)
					{
						case 0: HandleSendFileCommand(ClientStream); break;
						case 1: HandleFindFilesCommand(ClientStream); break;
						case 2: HandleFileSizeCommand(ClientStream); break;
					}
				}
				catch(Exception)
				{
					// connection closed
					bExitThread = true;
				}
			}
			ClientStream.Close();
		}
	}
}
