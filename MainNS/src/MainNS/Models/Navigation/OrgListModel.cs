/*
 * Holds one organisation's branding and setup as read from JSON: identity and domain, logo images
 * with aspect, margin and width for phone, tablet and login screens, a palette of colour strings,
 * navigation layout and styling, and login access settings. Colours, margins and aspects are kept
 * as strings, and the two image-caching values at the end come from App rather than from the data.
 */
using System;
using System.Runtime.Serialization;

namespace MainNS.Models.Navigation
{
    public class OrgListModel
    {
        [DataMember(Name = "itemPreview")]
        public bool ItemPreview { get; set; }
        [DataMember(Name = "itemLastUpdate")]
        public string ItemLastUpdate { get; set; }
        [DataMember(Name = "itemSSL")]
        public string ItemSSL { get; set; }
        [DataMember(Name = "itemID")]
        public string ItemID { get; set; }
        [DataMember(Name = "itemName")]
        public string ItemName { get; set; }
        [DataMember(Name = "itemDescription")]
        public string ItemDescription { get; set; }
        [DataMember(Name = "itemFavicon")]
        public string ItemFavicon { get; set; }
        [DataMember(Name = "itemLogo")]
        public string ItemLogo { get; set; }
        /// <summary>
        /// The three aspect properties default to "AspectFit", a name from the Xamarin.Forms Aspect
        /// enum held as a string; the other logo settings have no default.
        /// </summary>
        [DataMember(Name = "itemLogoAspect")]
        public string ItemLogoAspect { get; set; } = "AspectFit";
        /// <summary>
        /// Margins are plain strings here, left for whatever reads them to parse.
        /// </summary>
        [DataMember(Name = "itemLogoMargin")]
        public string ItemLogoMargin { get; set; }
        [DataMember(Name = "itemLogoTablet")]
        public string ItemLogoTablet { get; set; }
        [DataMember(Name = "itemLogoTabletAspect")]
        public string ItemLogoTabletAspect { get; set; } = "AspectFit";
        [DataMember(Name = "itemLogoTabletMargin")]
        public string ItemLogoTabletMargin { get; set; }
        /// <summary>
        /// Numeric settings, this width, the login logo width and opacity and the nav border size,
        /// are 0 when not supplied.
        /// </summary>
        [DataMember(Name = "itemLogoTabletMaxWidth")]
        public int ItemLogoTabletMaxWidth { get; set; }
        [DataMember(Name = "itemLogoLogin")]
        public string ItemLogoLogin { get; set; }
        [DataMember(Name = "itemLogoLoginTablet")]
        public string ItemLogoLoginTablet { get; set; }
        [DataMember(Name = "itemLogoLoginTabletMaxWidth")]
        public int ItemLogoLoginTabletMaxWidth { get; set; }
        [DataMember(Name = "itemLogoLoginAspect")]
        public string ItemLogoLoginAspect { get; set; } = "AspectFit";
        [DataMember(Name = "itemLogoLoginMargin")]
        public string ItemLogoLoginMargin { get; set; }
        [DataMember(Name = "itemLogoLoginOpacity")]
        public double ItemLogoLoginOpacity { get; set; }
        [DataMember(Name = "itemLogoLoginBGColor")]
        public string ItemLogoLoginBGColor { get; set; }
        [DataMember(Name = "itemLogoLoggedinMargin")]
        public string ItemLogoLoggedinMargin { get; set; }
        [DataMember(Name = "itemDomain")]
        public string ItemDomain { get; set; }
        /// <summary>
        /// Nested login settings; null when not supplied, in which case none of the
        /// ItemAccessProperties defaults are available either.
        /// </summary>
        [DataMember(Name = "itemAccess")]
        public ItemAccessProperties ItemAccess { get; set; }
        [DataMember(Name = "itemNavLayout")]
        public string ItemNavLayout { get; set; }
        [DataMember(Name = "itemBGColor")]
        public string ItemBGColor { get; set; }
        [DataMember(Name = "itemBGImage")]
        public string ItemBGImage { get; set; }
        [DataMember(Name = "itemPrimaryColor")]
        public string ItemPrimaryColor { get; set; }
        [DataMember(Name = "itemPrimaryTextColor")]
        public string ItemPrimaryTextColor { get; set; }
        /// <summary>
        /// This key lacks the item prefix its neighbours use, so the JSON must use exactly
        /// PrimaryDarkColor for the value to land here.
        /// </summary>
        [DataMember(Name = "PrimaryDarkColor")]
        public string ItemPrimaryDarkColor { get; set; }
        [DataMember(Name = "itemPrimaryDarkTextColor")]
        public string ItemPrimaryDarkTextColor { get; set; }
        [DataMember(Name = "itemPrimaryFieldColor")]
        public string ItemPrimaryFieldColor { get; set; }
        [DataMember(Name = "itemPrimaryFieldTextColor")]
        public string ItemPrimaryFieldTextColor { get; set; }
        [DataMember(Name = "itemPrimaryFieldPlaceholderColor")]
        public string ItemPrimaryFieldPlaceholderColor { get; set; }
        [DataMember(Name = "itemNavBarColor")]
        public string ItemNavBarColor { get; set; }
        [DataMember(Name = "itemNavBarTextColor")]
        public string ItemNavBarTextColor { get; set; }
        [DataMember(Name = "itemNavMargin")]
        public string ItemNavMargin { get; set; }
        [DataMember(Name = "itemNavBGColor")]
        public string ItemNavBGColor { get; set; }
        [DataMember(Name = "itemNavBorderSize")]
        public int ItemNavBorderSize { get; set; }
        [DataMember(Name = "itemAccentColor")]
        public string ItemAccentColor { get; set; }
        /// <summary>
        /// Both caching properties have no setter, so they keep the App.CacheImages and
        /// App.CacheImageTime values read at construction, whatever the JSON holds.
        /// </summary>
        [DataMember(Name = "itemCachingEnabled")]
        public bool ItemCachingEnabled { get; } = App.CacheImages;
        [DataMember(Name = "itemCacheValidity")]
        public TimeSpan ItemCacheValidity { get; } = App.CacheImageTime;
    }
}
