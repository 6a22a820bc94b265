/*
 * Routing effect that Xamarin.Forms resolves by the name "Effects.ClearEntryEffect".
 */
using System.Linq.Expressions;
using Xamarin.Forms;

namespace MainNS
{
    public class ClearEntryEffect : RoutingEffect
    {
        public ClearEntryEffect() : base("Effects.ClearEntryEffect")
        { }
    }
}
