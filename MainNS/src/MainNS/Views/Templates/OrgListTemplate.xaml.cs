/*
 * Grid view whose children come from build-time-compiled XAML, with all members kept from linker
 * removal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MainNS.Views.Templates
{
    [Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrgListTemplate : Grid
    {
        public OrgListTemplate()
        {
            // Loads the XAML-declared children into this grid; without it the grid stays empty.
            InitializeComponent();
        }
    }
}
