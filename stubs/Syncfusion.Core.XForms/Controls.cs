// Stand-in for the Syncfusion controls that the app's XAML and code use (SfBorder,
// OnPlatformOrientationThickness, SfListView, the licence provider), drawn with plain Forms controls.
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : Frame
    {
    }
}

namespace Syncfusion.XForms.Core
{
    /// <summary>Gives the thickness for the device's idiom and orientation (the phone stand-in is a phone held upright).</summary>
    public class OnPlatformOrientationThickness : IMarkupExtension<Thickness>
    {
        public string PhonePortrait { get; set; }
        public string PhoneLandscape { get; set; }
        public string TabletPortrait { get; set; }
        public string TabletLandscape { get; set; }
        public string Desktop { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            string value = Device.Idiom == TargetIdiom.Tablet ? TabletPortrait : Device.Idiom == TargetIdiom.Desktop ? Desktop : PhonePortrait;
            return string.IsNullOrEmpty(value) ? new Thickness() : (Thickness)new ThicknessTypeConverter().ConvertFromInvariantString(value);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}

namespace Syncfusion.ListView.XForms
{
    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; set; }
    }

    /// <summary>A Forms ListView whose rows are the template's views and whose taps go to TapCommand.</summary>
    public class SfListView : Xamarin.Forms.ListView
    {
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView));

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        DataTemplate rowTemplate;

        /// <summary>The item template gives views, as SfListView's does; each becomes a row.</summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == ItemTemplateProperty.PropertyName && ItemTemplate != null && ItemTemplate != rowTemplate)
            {
                var template = ItemTemplate;
                ItemTemplate = rowTemplate = new DataTemplate(() => new ViewCell { View = (View)template.CreateContent() });
            }
        }

        public SfListView()
        {
            HasUnevenRows = true;
            ItemTapped += (sender, e) => TapCommand?.Execute(new ItemTappedEventArgs { ItemData = e.Item });
        }
    }
}

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static string LicenseKey { get; private set; }

        public static void RegisterLicense(string key)
        {
            LicenseKey = key;
        }
    }
}
