/*
 * Serializable data holder with a single settable 32-bit integer amount property.
 */
using System;

namespace TalriNix.Aviation
{

	[Serializable]
    public class TransactionAmountItem
    {
        public TransactionAmountItem()
        {
        }

        public Int32 amount { get; set; }

    }

} /* TalriNix.Aviation */
