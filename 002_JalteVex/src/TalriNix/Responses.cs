using System;
using System.Collections.Generic;
using TalriNix.Aviation;

namespace TalriNix
{
    // Replies of the backend that ChickenBackendClient deserializes, in the same shape as the
    // other *Response classes in Services.cs: Res (0 = success), Error, and the typed Payload.

    public class RegistrationResponse
    {
        public RegistrationResponse()
        {
        }

        public int Res { get; set; }
        public string Error { get; set; }
        public RegistrationItem Payload { get; set; }
    }

    public class ActionsResponse
    {
        public ActionsResponse()
        {
        }

        public int Res { get; set; }
        public string Error { get; set; }
        public List<ActionItem> Payload { get; set; }
    }

    public class NonceResponse
    {
        public NonceResponse()
        {
        }

        public int Res { get; set; }
        public string Error { get; set; }
        public NonceItem Payload { get; set; }
    }
}
