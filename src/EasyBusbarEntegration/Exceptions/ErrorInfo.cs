using System;
using System.Text;

namespace Busbar_2025.EasyBusbarEntegration.Exceptions
{
    /// <summary>
    /// Represents an error that occurred during processing
    /// </summary>
    public class ErrorInfo
    {
        /// <summary>
        /// Error code identifying the type of error
        /// </summary>
        public ErrorCode Code { get; set; }
        
        /// <summary>
        /// Detailed error message
        /// </summary>
        public string Message { get; set; }
        
        /// <summary>
        /// Additional details about where the error occurred
        /// </summary>
        public string Details { get; set; }

        /// <summary>
        /// Original exception that caused this error, if available
        /// </summary>
        public Exception Exception { get; set; }
        
        /// <summary>
        /// When the error occurred
        /// </summary>
        public DateTime Timestamp { get; set; }
        
        /// <summary>
        /// The SAP code associated with the error
        /// </summary>
        public string SAPCode { get; set; }
        
        /// <summary>
        /// Name of the line/project where the error occurred
        /// </summary>
        public string LineName { get; set; }
        
        /// <summary>
        /// Method or operation that generated the error
        /// </summary>
        public string SourceMethod { get; set; }
        
        /// <summary>
        /// Source code file where the error originated
        /// </summary>
        public string SourceFile { get; set; }
        
        /// <summary>
        /// Line number in the source code file
        /// </summary>
        public int SourceLineNumber { get; set; }

        /// <summary>
        /// Creates a new ErrorInfo instance with specified details
        /// </summary>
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
            // Local time at construction, not when the exception was thrown, so it reflects when
            // the error was recorded.
            Timestamp = DateTime.Now;
            SourceMethod = sourceMethod;
            SourceFile = sourceFile;
            SourceLineNumber = sourceLineNumber;
        }
        
        /// <summary>
        /// Gets a formatted error message including code
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // This line is always written; the code shows as its enum name, and a null Message
            // leaves just the bracketed code.
            sb.AppendLine($"[{Code}] {Message}");
            
            // Null, empty or whitespace fields are skipped, so the "" constructor defaults add no
            // lines.
            if (!string.IsNullOrWhiteSpace(SAPCode))
                sb.AppendLine($"SAP Code: {SAPCode}");
                
            if (!string.IsNullOrWhiteSpace(LineName))
                sb.AppendLine($"Line Name: {LineName}");
                
            if (!string.IsNullOrWhiteSpace(Details))
                sb.AppendLine($"Details: {Details}");

            if (!string.IsNullOrWhiteSpace(SourceMethod))
                sb.AppendLine($"Location: {SourceMethod}");
                
            // Both parts are needed: a line number of 0 (the default) counts as unknown and drops
            // the whole File line.
            if (!string.IsNullOrWhiteSpace(SourceFile) && SourceLineNumber > 0)
                sb.AppendLine($"File: {SourceFile}:{SourceLineNumber}");

            // Only the exception's own Message is shown; the stack trace and inner exceptions are
            // left out.
            if (Exception != null)
                sb.AppendLine($"Exception: {Exception.Message}");
                
            return sb.ToString();
        }
    }
} 
