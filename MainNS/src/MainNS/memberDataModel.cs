/*
 * A member record filled from JSON, with computed display strings and visibility flags for a
 * three-line listing. Each listing line picks the first non-empty source field. Each flag reports
 * whether its line has text. The image URL is built from App.APIURL and the photo path.
 */
using System;

namespace MainNS
{
    public class memberDataModel
    {
        public string memberid { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }

        public string membername
        {
            get
            {
                return String.Format("{0} {1}", firstname, lastname);
            }
        }
        public string email { get; set; }
        public string work_phone { get; set; }
        public string business { get; set; }
        public string title { get; set; }
        public string facebook { get; set; }
        public string twitter { get; set; }
        public string linkedin { get; set; }
        public string business_address1 { get; set; }
        public string business_city { get; set; }
        public string business_state { get; set; }
        public string business_zipcode { get; set; }
        public string business_mailing_address1 { get; set; }
        public string business_mailing_city { get; set; }
        public string business_mailing_state { get; set; }
        public string business_mailing_zipcode { get; set; }
        public string photo { get; set; }

        public string listing1
        {
            get
            {
                // The full name is used only when firstname is non-empty, otherwise business. For
                // example, firstname "Jo" with a null lastname gives "Jo " with a trailing space.
                return !string.IsNullOrEmpty(firstname) ? String.Format("{0} {1}", firstname, lastname) : business;
            }
        }

        public string listing2
        {
            get
            {
                // Prefers title, then a location when business_city is non-empty, then "". For
                // example, city C, state S and zip Z give "C, S Z".
                return !string.IsNullOrEmpty(title) ? title : !string.IsNullOrEmpty(business_city) ? String.Format("{0}, {1} {2}", business_city, business_state, business_zipcode) : "";
            }
        }

        public string listing3
        {
            get
            {
                return !string.IsNullOrEmpty(business) ? business : work_phone;
            }
        }

        /// <summary>
        /// These flags recompute the listing strings on each read. listing2 can be "", which makes
        /// its flag false.
        /// </summary>
        public bool listing1visible
        {
            get
            {
                return !string.IsNullOrEmpty(listing1);
            }
        }

        public bool listing2visible
        {
            get
            {
                return !string.IsNullOrEmpty(listing2);
            }
        }

        public bool listing3visible
        {
            get
            {
                return !string.IsNullOrEmpty(listing3);
            }
        }

        public string memberimage
        {
            get
            {
                // The two strings are joined with no separator, so the photo value must supply any
                // leading slash. A null photo yields App.APIURL alone.
                return String.Format("{0}{1}", App.APIURL, photo);
            }
        }

    }
}
