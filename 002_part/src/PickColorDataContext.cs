/*
 * Bundles state for a colour-picking control: two pointer holders that start null, one DragSlider
 * for each of red, green, blue and alpha, four starting channel values, a picker index and a sync
 * flag.
 */
using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

internal class PickColorDataContext
{
    public readonly NativePointerHolder mInputPtr = new NativePointerHolder();
    public readonly NativePointerHolder mGraphPtr = new NativePointerHolder();
    public CustomControls.DragSlider mSliderRed;
    public CustomControls.DragSlider mSliderGreen;
    public CustomControls.DragSlider mSliderBlue;
    public CustomControls.DragSlider mSliderAlpha;
    public double StartR;
    public double StartG;
    public double StartB;
    public double StartA;
    public uint ColorPickerIndex;
    public bool bSyncEnabled;
}
