/*
 * Serializable data holder whose only content is the SiteUID string property.
 */
using System;

namespace TalriNix.Aviation
{

    [Serializable]
    public class RegistrationItem
    {
        public RegistrationItem()
        {
        }

        public String SiteUID { get; set; }
    }

} /* TalriNix.Aviation */
