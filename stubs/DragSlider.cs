// Stand-in for CustomControls.DragSlider, one of the editor's slider controls.
namespace CustomControls
{
    public class DragSlider : System.Windows.Controls.Slider
    {
    }
}
