// Stand-in for Syncfusion's SfButton: a plain Forms button.
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : Button
    {
    }
}
