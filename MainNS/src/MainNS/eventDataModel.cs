/*
 * An event record filled from JSON, with a read-only display range built from its start and end
 * times.
 */
using System;

namespace MainNS
{
    public class eventDataModel
    {
        public string eventid { get; set; }
        public DateTime datestart { get; set; }
        public DateTime dateend { get; set; }

        public string eventtime {
            get {
                // The escaped colon prints literally, and tt uses the current culture's AM/PM
                // designators. For example, 9:05 to 14:30 gives "9:05AM - 2:30PM". Only times are
                // shown, and the UTC fields are not used.
                return String.Format("{0:h\\:mmtt} - {1:h\\:mmtt}", datestart, dateend);
            }
        }

        public string eventname { get; set; }
        public string location { get; set; }
        public string shortdescription { get; set; }
        public string image { get; set; }
        public int isprivate { get; set; }
        public string registrationlink { get; set; }

        public string timezone { get; set; }

        /// <summary>
        /// These are separate from datestart and dateend and are not read by eventtime.
        /// </summary>
        public DateTime utcdatestart { get; set; }
        public DateTime utcdateend { get; set; }
    }
}
