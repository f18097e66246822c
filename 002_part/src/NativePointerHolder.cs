/*
 * Holds a raw FOutputInstance pointer without owning it. Reset only overwrites the pointer, and
 * nothing here frees it. The owning DisposableNativePointer overrides Reset to release the old
 * pointer.
 */
using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

internal class NativePointerHolder
{
    protected unsafe SubstanceAir.FOutputInstance* NativePointer;

    public unsafe NativePointerHolder()
    {
        this.NativePointer = null;
    }

    /// <summary>
    /// Returns the same pointer as Get.
    /// </summary>
    public unsafe SubstanceAir.FOutputInstance* op_MemberSelection()
    {
        return this.NativePointer;
    }

    public unsafe SubstanceAir.FOutputInstance* Get()
    {
        return this.NativePointer;
    }

    public virtual unsafe void Reset(SubstanceAir.FOutputInstance* InNativePointer)
    {
        this.NativePointer = InNativePointer;
    }
}
