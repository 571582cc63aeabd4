/*
 * Data holder for a transaction: integer ID, type, status and ingoing and outgoing amounts, plus
 * string sender, recipient and SID values, with no behaviour of its own.
 */
using System;

using UnityEngine;

namespace TalriNix.Aviation
{
    public class TransactionItem
    {
        public TransactionItem()
        {
        }

        public Int32 ID { get; set; }

        public String SenderID { get; set; }

        public String RecipientID { get; set; }

        public Int32 TransactionType { get; set; }

        public String SID { get; set; }

        public Int32 IngoingAmount { get; set; }

        public Int32 OutgoingAmount { get; set; }

        public Int32 Status { get; set; }


    }


} /* TalriNix.Aviation */
