/*
 * Data holder carrying a single settable Nonce string and nothing else.
 */
using System;


namespace TalriNix.Aviation
{
    public class NonceItem
    {
        public NonceItem()
        {
        }


        public String Nonce { get; set; }

    } /* NonceItem */

}
