/*
 * One navigation entry: its label, colours, icon and icon size, and the action run when it is
 * chosen.
 */
using System.Runtime.Serialization;

namespace MainNS.Models.Navigation
{
    public class NavModel
    {
        [DataMember(Name = "itemName")]
        public string ItemName { get; set; }
        [DataMember(Name = "itemColor")]
        public string ItemColor { get; set; }
        [DataMember(Name = "itemTextColor")]
        public string ItemTextColor { get; set; }
        [DataMember(Name = "itemIcon")]
        public string ItemIcon { get; set; }
        [DataMember(Name = "itemIconColor")]
        public string ItemIconColor { get; set; }
        [DataMember(Name = "itemIconSize")]
        public int ItemIconSize { get; set; }
        /// <summary>
        /// ItemAction can carry SubNavItems of this type, nesting menus; it is null when not
        /// supplied.
        /// </summary>
        [DataMember(Name = "itemAction")]
        public ItemActionProperties ItemAction { get; set; }
    }
}
