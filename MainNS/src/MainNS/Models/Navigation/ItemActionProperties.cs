/*
 * Describes what a navigation item does when chosen: its type, title and URL, paired list, detail
 * and search URLs, login texts and links, and nested entries. ActionSheetItems nests further
 * actions of this same type, and SubNavItems holds NavModel entries whose own ItemAction is again
 * this type, so actions form a tree of any depth.
 */
using System;
using System.Runtime.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MainNS.Models.Navigation
{
    [DataContract]
    [Preserve(AllMembers = true)]
    public class ItemActionProperties
    {
        [DataMember(Name = "access")]
        public string Access { get; set; }
        [DataMember(Name = "type")]
        public string Type { get; set; }
        [DataMember(Name = "title")]
        public string Title { get; set; } = "";
        [DataMember(Name = "url")]
        public string Url { get; set; } = "";

        /// <summary>
        /// ShowNav is kept as text defaulting to "true", not as a bool.
        /// </summary>
        [DataMember(Name = "shownav")]
        public string ShowNav { get; set; } = "true";
        [DataMember(Name = "list1url")]
        public string List1Url { get; set; } = "";
        [DataMember(Name = "detail1url")]
        public string Detail1Url { get; set; } = "";
        [DataMember(Name = "search1url")]
        public string Search1Url { get; set; } = "";
        [DataMember(Name = "list2url")]
        public string List2Url { get; set; } = "";
        [DataMember(Name = "detail2url")]
        public string Detail2Url { get; set; } = "";
        [DataMember(Name = "search2url")]
        public string Search2Url { get; set; } = "";

        /// <summary>
        /// Both arrays lack an initialiser, so each is null rather than empty when not supplied.
        /// </summary>
        [DataMember(Name = "actionsheetitems")]
        public ItemActionProperties[] ActionSheetItems { get; set; }

        [DataMember(Name = "subnavitems")]
        public NavModel[] SubNavItems { get; set; }

        /// <summary>
        /// Unlike ItemAccessProperties, these login fields all default to empty strings.
        /// </summary>
        [DataMember(Name = "loginurl")]
        public string LoginUrl { get; set; } = "";
        [DataMember(Name = "loginheading")]
        public string LoginHeading { get; set; } = "";
        [DataMember(Name = "forgoturl")]
        public string ForgotUrl { get; set; } = "";
        [DataMember(Name = "renewalurl")]
        public string RenewalUrl { get; set; } = "";
        [DataMember(Name = "joinurl")]
        public string JoinUrl { get; set; } = "";
        [DataMember(Name = "joinbuttontext")]
        public string JoinButtonText { get; set; } = "";
    }
}
