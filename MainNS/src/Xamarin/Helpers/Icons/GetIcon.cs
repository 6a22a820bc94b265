/*
 * Looks up an icon code by the name of a public constant string field, trying FontAwesome first,
 * then MaterialDesign, then UIFont. It returns the code together with the font family of the class
 * where it was found. A failed search throws from First, and the matching catch moves on to the
 * next class. If all three searches fail, the error goes to the crash logger and the icon is
 * returned with an empty code and the family FontIcons.
 */
using System.Reflection;
using System.Linq;
using System;

namespace Xamarin.Helpers.Icons
{
    public static class GetIcon
    {
        public class IconInfo
        {
            public string FontFamily { get; set; } = "";
            public string IconCode { get; set; } = "";
        }

        public static IconInfo ByName(string constName)
        {
            return GetConstantValue<string>(constName);
        }

        /// <summary>
        /// ByName passes string as T, so only string constants match, and the field name must match
        /// exactly, case included.
        /// </summary>
        private static IconInfo GetConstantValue<T>(string name)
        {
            var fields = typeof(FontAwesome).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

            IconInfo icon = new IconInfo()
            {
                FontFamily = "FontAwesome"
            };

            try
            {
                // IsLiteral together with !IsInitOnly keeps const fields and drops static readonly
                // ones. First throws when nothing matches, which sends control to the next catch.
                icon.IconCode = fields
                .Where(fieldInfo => fieldInfo.IsLiteral && !fieldInfo.IsInitOnly
                    && fieldInfo.Name.Equals(name) && fieldInfo.FieldType == typeof(T))
                .Select(f => (T)f.GetRawConstantValue())
                .ToList()
                .First()
                .ToString();
            }
            catch (Exception)
            {
                // The family is set before the search, so after a failure it already names the
                // next class tried.
                icon.FontFamily = "MaterialFontIcons";
                fields = typeof(MaterialDesign).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                try
                {
                    icon.IconCode = fields
                    .Where(fieldInfo => fieldInfo.IsLiteral && !fieldInfo.IsInitOnly
                        && fieldInfo.Name.Equals(name) && fieldInfo.FieldType == typeof(T))
                    .Select(f => (T)f.GetRawConstantValue())
                    .ToList()
                    .First()
                    .ToString();
                }
                catch (Exception)
                {
                    icon.FontFamily = "FontIcons";
                    fields = typeof(UIFont).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);

                    try
                    {
                        icon.IconCode = fields
                        .Where(fieldInfo => fieldInfo.IsLiteral && !fieldInfo.IsInitOnly
                            && fieldInfo.Name.Equals(name) && fieldInfo.FieldType == typeof(T))
                        .Select(f => (T)f.GetRawConstantValue())
                        .ToList()
                        .First()
                        .ToString();
                    }
                    catch (Exception ex)
                    {
                        MainNS.App.SharedCode.CrashLogger(ex, $"Could not find icon: {name}");
                    }
                }
            }

            // The result is never null; when no icon is found, the code stays empty and the family
            // is the last one tried.
            return icon;
        }
    }
}
