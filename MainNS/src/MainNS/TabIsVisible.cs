/*
 * Turns a boolean binding value into a tab color, using the converter parameter to choose between
 * background and text colors; conversion works in one direction only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MainNS
{
    public class TabIsVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (parameter as string)
            {              
                // For "BG", false gives white, while true leaves the switch and returns the
                // resource color at the end.
                case "BG":
                    if(!(bool)value)
                        return "#ffffff";
                    break;
                case "TXT":
                    if((bool)value)
                        return Application.Current.Resources["PrimaryDarkTextColor"];
                    else
                        return Application.Current.Resources["PrimaryDarkColor"];
                // Any other parameter, including null, gives black.
                default:
                    return "#000000";
            }
            return Application.Current.Resources["PrimaryDarkColor"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
