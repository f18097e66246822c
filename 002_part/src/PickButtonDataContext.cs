/*
 * Bundles state for one pick button: two pointer holders that start null, the button itself, an
 * int array and an index.
 */
using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

internal class PickButtonDataContext
{
    public readonly NativePointerHolder mInputPtr = new NativePointerHolder();
    public readonly NativePointerHolder mGraphPtr = new NativePointerHolder();
    public System.Windows.Controls.Button mPickButton;
    public int[] mValue;
    public int mIndex;
}
