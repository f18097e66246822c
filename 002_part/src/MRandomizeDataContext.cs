/*
 * Pairs a DragSlider with a readonly NativePointerHolder whose pointer starts null until Reset.
 */
using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

internal class MRandomizeDataContext
{
    public CustomControls.DragSlider mRandomSlider;
    public readonly NativePointerHolder mGraphPtr = new NativePointerHolder();
}
