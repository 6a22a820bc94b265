/*
 * An article record that NewsDataStore parses from the "newsdata" array for both the e-blast and
 * news lists.
 */
using System;

namespace MainNS
{
    public class newsDataModel
    {
        public string articleid { get; set; }
        public DateTime publishdate { get; set; }
        public string title { get; set; }
        public string shortdescription { get; set; }
        public string image { get; set; }
        public string permalink { get; set; }
    }
}
