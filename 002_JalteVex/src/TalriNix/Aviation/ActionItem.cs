/*
 * Plain data holder with settable string properties for time, IDs, IP and operation, plus an
 * integer Points value, and no behaviour.
 */
using System;


namespace TalriNix.Aviation
{
    public class ActionItem
    {
        public ActionItem()
        {
        }

        public String Time { get; set; }

        public String ActionID { get; set; }

        public int Points { get; set; }

        public String IP { get; set; }

        public String ChallengeID { get; set; }

        public String VariantID { get; set; }

        public String Operation { get; set; }

    } /* ActionItem */

}
