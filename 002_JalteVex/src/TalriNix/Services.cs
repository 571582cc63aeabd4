/*
 * Plain data holders for backend replies, each with a parameterless constructor and public get/set
 * properties: an error report, an exception report, and three result wrappers pairing an integer
 * Res and Error text with payloads of different types.
 */
using System;
using System.Collections.Generic;
using TalriNix.Aviation;

namespace TalriNix
{
    public class FailedRequestResponse
    {
        public FailedRequestResponse()
        {
        }

        public string Error { get; set; }
        /// <summary>
        /// Object typing lets these three fields hold a value of any type, or null.
        /// </summary>
        public Object Stacktrace { get; set; }
        public Object Debuginfo { get; set; }
        public Object Reproductionlink { get; set; }
    }

    public class ExceptionResponse
    {
        public ExceptionResponse()
        {
        }

        public string Exception { get; set; }
        public string Errorcode { get; set; }
        public string Message { get; set; }
        public string Debuginfo { get; set; }
    }

    public class BackendResponse
    {
        public BackendResponse()
        {
        }

        public int Res { get; set; }
        public string Error { get; set; }
        public string Payload { get; set; }
    }

    public class TransactionResponse
    {
        public TransactionResponse()
        {
        }

        public int Res { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// BackendResponse keeps its payload as raw text, whereas this one holds a list of
        /// TransactionItem and TransactionCountResponse holds a single TransactionAmountItem.
        /// </summary>
        public List<TransactionItem> Payload { get; set; }
    }

    public class TransactionCountResponse
    {
        public TransactionCountResponse()
        {
        }

        public int Res { get; set; }
        public string Error { get; set; }
        public TransactionAmountItem Payload { get; set; }
    }
}
