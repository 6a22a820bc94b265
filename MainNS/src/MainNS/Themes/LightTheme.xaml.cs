/*
 * Code-behind for a XAML resource dictionary compiled ahead of time; its constructor loads the
 * theme's XAML-defined resources.
 */
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MainNS.Themes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[Preserve(AllMembers = true)]
	public partial class LightTheme : ResourceDictionary
	{
		public LightTheme ()
		{
			InitializeComponent ();
		}
	}
}
