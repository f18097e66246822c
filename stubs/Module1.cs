// Stand-in for the native module's destructor (DestroyOutputInstance) and delete of an
// FOutputInstance that was allocated with Marshal.AllocHGlobal. It records what it destroys and frees.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SubstanceAir;

internal static unsafe class Module1
{
    public static readonly List<IntPtr> Destroyed = new List<IntPtr>();
    public static readonly List<IntPtr> Deleted = new List<IntPtr>();

    public static void DestroyOutputInstance(FOutputInstance* InObject)
    {
        *InObject = default(FOutputInstance);
        Destroyed.Add((IntPtr)InObject);
    }

    public static void delete(void* InMemory)
    {
        Marshal.FreeHGlobal((IntPtr)InMemory);
        Deleted.Add((IntPtr)InMemory);
    }
}
