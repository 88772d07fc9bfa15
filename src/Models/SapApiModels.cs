/*
 * Request payloads for the quotation API: creation carries number, language code, items and
 * credentials, status carries language and credentials, and both default the language code to "T".
 */
using System.Collections.Generic;

namespace Busbar_2025.SapExport.Models
{
    public class CreateQuotationRequest
    {
        public string QuotationNumber { get; set; }
        public string Language { get; set; } = "T";
        public List<QuotationItem> Items { get; set; }
        public SapCredentials SapCredentials { get; set; }
    }

    public class GetQuotationStatusRequest
    {
        public string Language { get; set; } = "T";
        public SapCredentials SapCredentials { get; set; }
    }

    public class SapCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
