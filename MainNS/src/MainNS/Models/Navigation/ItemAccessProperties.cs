/*
 * Describes an item's login area: an access value plus login, logout, password recovery, renewal
 * and join links and the heading and join-button texts, keyed by lowercase DataMember names.
 */
using System.Runtime.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MainNS.Models.Navigation
{
    [DataContract]
    [Preserve(AllMembers = true)]
    public class ItemAccessProperties
    {
        [DataMember(Name = "access")]
        public string Access { get; set; }

        /// <summary>
        /// Initialisers give fallbacks, some empty and some fixed paths or texts; Access has none
        /// and stays null when not supplied.
        /// </summary>
        [DataMember(Name = "loginurl")]
        public string LoginUrl { get; set; } = "";
        [DataMember(Name = "logouturl")]
        public string LogoutUrl { get; set; } = "/logout/";
        [DataMember(Name = "loginheading")]
        public string LoginHeading { get; set; } = "Member Login";
        [DataMember(Name = "forgoturl")]
        public string ForgotUrl { get; set; } = "/recover-password/type/user";
        [DataMember(Name = "renewalurl")]
        public string RenewalUrl { get; set; } = "";
        [DataMember(Name = "joinurl")]
        public string JoinUrl { get; set; } = "";
        [DataMember(Name = "joinbuttontext")]
        public string JoinButtonText { get; set; } = "Not a member?  Join Now";
    }
}
