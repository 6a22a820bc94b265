/*
 * A Label subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace MainNS
{
    public class MultiLineLabel : Label
    {
        public MultiLineLabel()
        {

        }
    }
}
