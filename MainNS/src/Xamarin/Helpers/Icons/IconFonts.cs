/*
 * Icon glyphs as one-character string constants, each shown as its icon only in a font holding
 * those glyphs; MaterialDesign and UIFont declare no constants.
 */
namespace Xamarin.Helpers.Icons
{
    /// <summary>
    /// The glyphs that App.xaml names, under its keys.
    /// </summary>
    public static class FontAwesome
    {
        public const string FAGlass = "\uf000";
        public const string creditcard = "\uf09d";
        public const string idcard = "\uf2c2";
        public const string calendaralt = "\uf073";
        public const string moneybillalt = "\uf3d1";
        public const string newspaper = "\uf1ea";
        public const string envelope = "\uf0e0";
    }

    public static class MaterialDesign
    {
    }

    public static class UIFont
    {
    }
}
