using System;
using System.Text;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions
{
    /// <summary>
    /// Represents detailed error information for busbar generation process
    /// </summary>
    public class ErrorInfo
    {
        // Error code
        public ErrorCode Code { get; set; }

        // Error message optimized for users
        public string Message { get; set; }

        // Detailed technical explanation
        public string Details { get; set; }
        
        // SAP Code of the failing element (if available)
        public string SAPCode { get; set; }
        
        // Line name of the failing element (if available)
        public string LineName { get; set; }

        // Exception detail (if available)
        public Exception Exception { get; set; }

        // Timestamp of the error
        public DateTime Timestamp { get; set; }
        
        // Source method where error occurred (for debugging)
        public string SourceMethod { get; set; }
        
        // Source file where error occurred
        public string SourceFile { get; set; }
        
        // Line number where error occurred
        public int SourceLineNumber { get; set; }

        /// <summary>
        /// Creates a new error information instance
        /// </summary>
        /// <param name="code">Error code</param>
        /// <param name="message">Error message</param>
        /// <param name="details">Detailed technical explanation</param>
        /// <param name="sapCode">SAP Code of the element (optional)</param>
        /// <param name="lineName">Line name of the element (optional)</param>
        /// <param name="exception">Exception detail (optional)</param>
        /// <param name="sourceMethod">Method name where error occurred (optional)</param>
        /// <param name="sourceFile">Source file where error occurred (optional)</param>
        /// <param name="sourceLineNumber">Line number where error occurred (optional)</param>
        public ErrorInfo(
            ErrorCode code, 
            string message, 
            string details, 
            string sapCode = "", 
            string lineName = "", 
            Exception exception = null,
            string sourceMethod = "",
            string sourceFile = "",
            int sourceLineNumber = 0)
        {
            Code = code;
            Message = message;
            Details = details;
            SAPCode = sapCode;
            LineName = lineName;
            Exception = exception;
            // Local time captured when the ErrorInfo is built, not when it is written out.
            Timestamp = DateTime.Now;
            SourceMethod = sourceMethod;
            SourceFile = sourceFile;
            SourceLineNumber = sourceLineNumber;
        }

        /// <summary>
        /// Returns the error details as a string
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // This header line is always present. Code prints through the enum's ToString, so an
            // undefined numeric value prints as its number.
            sb.AppendLine($"[{Code}] {Message}");
            
            // Optional fields that are null or empty are left out. The constructor defaults them
            // to "", so unset values never print as blank labels.
            if (!string.IsNullOrEmpty(SAPCode))
                sb.AppendLine($"SAP Code: {SAPCode}");
                
            if (!string.IsNullOrEmpty(LineName))
                sb.AppendLine($"Line Name: {LineName}");
                
            if (!string.IsNullOrEmpty(Details))
                sb.AppendLine($"Details: {Details}");
                
            if (!string.IsNullOrEmpty(SourceMethod))
                sb.AppendLine($"Location: {SourceMethod}");
                
            // The file line needs both a path and a positive line number, so the default of 0
            // suppresses it.
            if (!string.IsNullOrEmpty(SourceFile) && SourceLineNumber > 0)
                sb.AppendLine($"File: {SourceFile}:{SourceLineNumber}");
                
            // Only the exception's own message is written. The stack trace and inner exceptions
            // are not included.
            if (Exception != null)
                sb.AppendLine($"Exception: {Exception.Message}");
                
            return sb.ToString();
        }
    }
}
