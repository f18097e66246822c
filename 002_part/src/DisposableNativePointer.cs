/*
 * Owns a native FOutputInstance pointer and releases it with Module1.DestroyOutputInstance
 * followed by Module1.delete when it is replaced, disposed or finalized. Dispose() frees the
 * pointer, clears the field and suppresses the finalizer. The finalizer path frees the pointer but
 * leaves the field as it is. Reset frees the old pointer only when a different one is passed in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

internal class DisposableNativePointer : NativePointerHolder, IDisposable
{
    private unsafe void DestroyNative()
    {
        FOutputInstance* nativePointer = this.NativePointer;
        if (nativePointer != null)
        {
            Module1.DestroyOutputInstance(nativePointer);
            Module1.delete(nativePointer);
        }
        // Clearing the field makes any later Dispose or Reset skip the pointer that was just
        // freed.
        this.NativePointer = null;
    }

    private unsafe void FinalizeNative()
    {
        FOutputInstance* nativePointer = this.NativePointer;
        if (nativePointer != null)
        {
            Module1.DestroyOutputInstance(nativePointer);
            Module1.delete(nativePointer);
        }
    }

    public override unsafe void Reset(FOutputInstance* InNativePointer)
    {
        FOutputInstance* currentPointer = this.NativePointer;
        // Passing the pointer already held does nothing, so it is neither freed nor left behind as
        // a dangling field.
        if (InNativePointer != currentPointer)
        {
            if (currentPointer != null)
            {
                Module1.DestroyOutputInstance(currentPointer);
                Module1.delete(currentPointer);
            }
            this.NativePointer = InNativePointer;
        }
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual unsafe void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            FOutputInstance* nativePointer = this.NativePointer;
            if (nativePointer != null)
            {
                Module1.DestroyOutputInstance(nativePointer);
                Module1.delete(nativePointer);
            }
            this.NativePointer = null;
        }
        else
        {
            this.FinalizeNative();
        }
    }

    ~DisposableNativePointer()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        // Dispose(true) has already released the pointer, so finalization is suppressed.
        GC.SuppressFinalize(this);
    }
}
