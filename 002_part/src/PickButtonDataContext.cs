using System.Windows;
using System.Windows.Controls;
using SubstanceAir;
using System.Windows.Forms;
using System.Windows.Controls.Primitives;

/// <summary>
/// mIndex selects an entry of mValue, so it must stay within that array's length.
/// </summary>
internal class PickButtonDataContext
{
    public readonly InputHandle mInputPtr = new InputHandle();
    public readonly GraphHandle mGraphPtr = new GraphHandle();
    public System.Windows.Controls.Button mPickButton;
    public int[] mValue;
    public int mIndex;
}
