using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MainNS.Views.Navigation
{
    [Preserve (AllMembers = true)]
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles ()
        {
            // Fills this dictionary from the compiled markup; without it, it stays empty.
            InitializeComponent ();
        }
    }
}
