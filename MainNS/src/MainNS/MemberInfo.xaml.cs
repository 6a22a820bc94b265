/*
 * Code-behind for a reusable content view that only loads its compiled XAML layout when
 * constructed.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MainNS {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberInfo : ContentView {

        public MemberInfo() {
            InitializeComponent();
        }

    }

}
