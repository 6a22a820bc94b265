/*
 * An Entry subclass that adds no members or behavior of its own.
 */
using Xamarin.Forms;

namespace MainNS
{
    public class CustomEntry: Entry
    {
        public CustomEntry()
        { }
    }
}
