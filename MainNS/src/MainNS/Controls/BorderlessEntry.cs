/*
 * Declares an Entry subtype adding no members, usable as a distinct type.
 */
using Xamarin.Forms;

namespace MainNS.Controls
{
    public class BorderlessEntry : Entry
    {
    }
}
