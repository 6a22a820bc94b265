/*
 * A gallery name paired with its list of Photo items.
 */
using System.Collections.Generic;
using Stormlion.PhotoBrowser;

namespace MainNS
{
    public class galleryDataModel
    {
        public string galleryname { get; set; }
        public List<Photo> photos { get; set; }
    }
}
