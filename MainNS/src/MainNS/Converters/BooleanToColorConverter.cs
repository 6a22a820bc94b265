using System;
using System.Globalization;
using Xamarin.Forms;

namespace MainNS.Converters
{
    /// <summary>
    /// Gives a form border its colour from whether its field has focus.
    /// </summary>
    public class BooleanToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Application.Current.Resources[(bool)value ? "PrimaryColor" : "Gray-300"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
