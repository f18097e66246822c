/*
 * Checks how DisposableNativePointer owns one native FOutputInstance. Reset to a new pointer
 * destroys and deletes the held one, and Reset to the same pointer frees nothing. Dispose frees
 * the held object once and leaves Get null. Module1 records every destroy and delete, and the
 * constructor clears those records before each test.
 */
using System;
using System.Runtime.InteropServices;
using SubstanceAir;
using Xunit;

public unsafe class DisposableNativePointerTests
{
	readonly FOutputInstance* First = (FOutputInstance*)Marshal.AllocHGlobal(sizeof(FOutputInstance));
	readonly FOutputInstance* Second = (FOutputInstance*)Marshal.AllocHGlobal(sizeof(FOutputInstance));

	public DisposableNativePointerTests()
	{
		Module1.Destroyed.Clear();
		Module1.Deleted.Clear();
	}

	void AssertFreed(params IntPtr[] Objects)
	{
		Assert.Equal(Objects, Module1.Destroyed);
		Assert.Equal(Objects, Module1.Deleted);
	}

	[Fact]
	public void ResetFreesTheHeldObjectOnlyForAnotherPointer()
	{
		using (DisposableNativePointer Pointer = new DisposableNativePointer())
		{
			Pointer.Reset(First);
			Pointer.Reset(First);
			AssertFreed();

			Pointer.Reset(Second);
			AssertFreed((IntPtr)First);
			Assert.True(Pointer.Get() == Second);
		}
		AssertFreed((IntPtr)First, (IntPtr)Second);
	}

	[Fact]
	public void DisposeFreesTheHeldObjectOnce()
	{
		DisposableNativePointer Pointer = new DisposableNativePointer();
		Pointer.Reset(First);
		Pointer.Dispose();
		AssertFreed((IntPtr)First);
		Assert.True(Pointer.Get() == null);

		Pointer.Dispose();
		AssertFreed((IntPtr)First);
		// Second is never handed to the pointer in this test, so the test frees it here.
		Marshal.FreeHGlobal((IntPtr)Second);
	}
}
