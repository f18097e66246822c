/*
 * Groups an output name with two NativePointerHolder slots that start null. The slot references
 * are readonly but can be Reset.
 */
using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

internal class MOutputDataContext
{
    public string mOutputName;
    public readonly NativePointerHolder mOutputPtr = new NativePointerHolder();
    public readonly NativePointerHolder mGraphPtr = new NativePointerHolder();
}
