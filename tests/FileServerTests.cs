/*
 * Drives FileServer over TCP with real files in a new folder under the served folder. Each request
 * is a command number followed by its arguments, and the replies are read back in the same
 * encoding. The fixture starts one server, which all tests share. Each test's constructor writes
 * its files and connects, retrying while the server starts, and Dispose closes the connection and
 * deletes the folder. The commands covered are 0 for a time stamp with optional contents, 1 for a
 * search and 2 for a size.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using UnrealFrontend;
using Xunit;

/// <summary>
/// One FileServer for the whole run, since its quit flag is static.
/// </summary>
public class FileServerFixture : IDisposable
{
	readonly FileServer Server = new FileServer();

	public void Dispose()
	{
		Server.Dispose();
	}
}

/// <summary>
/// Talks to the file server as the runtime loader does, over TCP port 41899 on this machine.
/// </summary>
public class FileServerTests : IClassFixture<FileServerFixture>, IDisposable
{
	// The server serves the folder above the working folder.
	readonly string Root = Path.Combine(Path.GetFullPath(".."), "FileServerTests" + Guid.NewGuid().ToString("N"));
	readonly TcpClient Client = new TcpClient();
	readonly NetworkStream Stream;

	public FileServerTests(FileServerFixture Fixture)
	{
		Directory.CreateDirectory(Path.Combine(Root, "Maps"));
		File.WriteAllText(Path.Combine(Root, "Game.ini"), "[Engine]");
		File.WriteAllText(Path.Combine(Root, "Level.upk"), "compressed");
		File.WriteAllText(Path.Combine(Root, "Level.upk.uncompressed_size"), "4096");
		// The server thread may still be starting to listen.
		for (int Try = 0; !Client.Connected; Try++)
		{
			// SocketException is caught only while Try < 50, so after about five seconds of
			// refusals (50 tries of 100 ms) the exception escapes and the test fails.
			try { Client.Connect("127.0.0.1", 41899); }
			catch (SocketException) when (Try < 50) { System.Threading.Thread.Sleep(100); }
		}
		Stream = Client.GetStream();
	}

	public void Dispose()
	{
		Client.Close();
		Directory.Delete(Root, true);
	}

	void Send(params object[] Values)
	{
		MemoryStream Request = new MemoryStream();
		foreach (object Value in Values)
		{
			// An int is sent as its four BitConverter bytes, and a string as its ASCII bytes
			// preceded by its length in that form. For example, Send(0, "ab") writes 0 as four
			// bytes, then 2 as four bytes, then 'a' and 'b'.
			byte[] Bytes = Value is string ? Encoding.ASCII.GetBytes((string)Value) : BitConverter.GetBytes((int)Value);
			if (Value is string)
			{
				Request.Write(BitConverter.GetBytes(Bytes.Length), 0, 4);
			}
			Request.Write(Bytes, 0, Bytes.Length);
		}
		Stream.Write(Request.ToArray(), 0, (int)Request.Length);
	}

	byte[] Receive(int Length)
	{
		byte[] Bytes = new byte[Length];
		// A Read may return fewer bytes than asked for, so this loops until Length bytes have
		// arrived. A return of 0 means the server closed the connection.
		for (int Read = 0; Read < Length; )
		{
			int ThisTime = Stream.Read(Bytes, Read, Length - Read);
			Assert.True(ThisTime > 0, "connection closed");
			Read += ThisTime;
		}
		return Bytes;
	}

	int ReceiveInt()
	{
		return BitConverter.ToInt32(Receive(4), 0);
	}

	string ReceiveName()
	{
		return Encoding.ASCII.GetString(Receive(ReceiveInt()));
	}

	[Fact]
	public void SendFileServesTimeStampAndContentsOnlyWhenAsked()
	{
		string FileName = Path.Combine(Root, "Game.ini");
		long FileTime = File.GetLastWriteTime(FileName).ToFileTime();

		// With flag 1, the reply is the 8-byte file time, then the length of the contents, then
		// the contents themselves.
		Send(0, FileName, 1);
		Assert.Equal(FileTime, BitConverter.ToInt64(Receive(8), 0));
		Assert.Equal(8, ReceiveInt());
		Assert.Equal("[Engine]", Encoding.ASCII.GetString(Receive(8)));

		// Time stamp only: the next reply on the connection is the next command's.
		Send(0, FileName, 0);
		Assert.Equal(FileTime, BitConverter.ToInt64(Receive(8), 0));
		// For a missing file, the time stamp comes back as -1.
		Send(0, Path.Combine(Root, "Missing.ini"));
		Assert.Equal(-1L, BitConverter.ToInt64(Receive(8), 0));
		Send(2, 0, FileName);
		Assert.Equal(8, ReceiveInt());
	}

	[Fact]
	public void FindFilesListsFilesAndFoldersWithSizes()
	{
		// The reply is a count followed, for each entry, by its size, its uncompressed size and
		// its name. Level.upk holds 10 bytes, and its .uncompressed_size file holds 4096. As these
		// three calls show, the second number selects files (1), folders (2) or both (3).
		Send(1, 1, Path.Combine(Root, "*.upk"));
		Assert.Equal(1, ReceiveInt());
		Assert.Equal(10, ReceiveInt());
		Assert.Equal(4096, ReceiveInt());
		Assert.Equal("Level.upk", ReceiveName());

		Send(1, 2, Path.Combine(Root, "*"));
		Assert.Equal(1, ReceiveInt());
		Assert.Equal(-1, ReceiveInt());
		Assert.Equal(-1, ReceiveInt());
		Assert.Equal("Maps", ReceiveName());

		// "*a*" matches Game.ini and Maps but neither Level.upk file. Game.ini has no
		// .uncompressed_size file, so its second size is -1, and the folder gets -1 for both
		// sizes.
		Send(1, 3, Path.Combine(Root, "*a*"));
		Assert.Equal(2, ReceiveInt());
		Assert.Equal(8, ReceiveInt());
		Assert.Equal(-1, ReceiveInt());
		Assert.Equal("Game.ini", ReceiveName());
		Assert.Equal(-1, ReceiveInt());
		Assert.Equal(-1, ReceiveInt());
		Assert.Equal("Maps", ReceiveName());
	}

	[Fact]
	public void FileSizeGivesSizeOrUncompressedSize()
	{
		// Flag 0 asks for the file's own size (10), and flag 1 for the number in its
		// .uncompressed_size file (4096).
		Send(2, 0, Path.Combine(Root, "Level.upk"));
		Assert.Equal(10, ReceiveInt());
		Send(2, 1, Path.Combine(Root, "Level.upk"));
		Assert.Equal(4096, ReceiveInt());
		Send(2, 0, Path.Combine(Root, "Missing.upk"));
		Assert.Equal(-1, ReceiveInt());
	}

	[Fact]
	public void FilesOutsideTheServedFolderAreNotServed()
	{
		// The file is written two folders above the working folder, so it lies outside the served
		// folder, and it must be refused by its relative name as well as by its full path.
		string OutsideName = "../../FileServerTestsOutside" + Guid.NewGuid().ToString("N") + ".upk";
		File.WriteAllText(OutsideName, "outside");
		File.WriteAllText(OutsideName + ".uncompressed_size", "4096");
		try
		{
			Send(0, OutsideName);
			Assert.Equal(-1L, BitConverter.ToInt64(Receive(8), 0));
			Send(0, Path.GetFullPath(OutsideName));
			Assert.Equal(-1L, BitConverter.ToInt64(Receive(8), 0));
			Send(2, 0, OutsideName);
			Assert.Equal(-1, ReceiveInt());
			Send(2, 1, OutsideName);
			Assert.Equal(-1, ReceiveInt());
			Send(1, 1, Path.Combine(Path.GetDirectoryName(Path.GetFullPath(OutsideName)), "*.upk"));
			// A search in the outside folder finds nothing, even though the file exists there.
			Assert.Equal(0, ReceiveInt());
		}
		finally
		{
			File.Delete(OutsideName);
			File.Delete(OutsideName + ".uncompressed_size");
		}
	}
}
