/*
 * Holds one error's code, message, context (SAP code, line name, source location) and optional
 * exception, stamped with the local time when it is built. ToString renders these as a multi-line
 * text block in which only the code and message line is unconditional.
 */
using System;

namespace Busbar_2026.EasyBusbarEntegration.Exceptions
{
    /// <summary>
    /// Detaylı hata bilgisi için veri transfer nesnesi
    /// </summary>
    public class ErrorInfo
    {
        public ErrorCode Code { get; set; }
        public string Message { get; set; }
        public string Details { get; set; }
        public Exception Exception { get; set; }
        public DateTime Timestamp { get; set; }
        public string SAPCode { get; set; }
        public string LineName { get; set; }
        public string SourceMethod { get; set; }
        public string SourceFile { get; set; }
        public int SourceLineNumber { get; set; }

        /// <summary>
        /// Only code, message and details are required. The optional strings default to empty,
        /// which ToString treats like null or whitespace and skips.
        /// </summary>
        public ErrorInfo(ErrorCode code, string message, string details, string sapCode = "", string lineName = "", 
            Exception exception = null, string sourceMethod = "", string sourceFile = "", int sourceLineNumber = 0)
        {
            Code = code;
            Message = message;
            Details = details;
            SAPCode = sapCode;
            LineName = lineName;
            Exception = exception;
            // Local clock time at construction, not UTC; the public setter lets a caller overwrite
            // it later.
            Timestamp = DateTime.Now;
            SourceMethod = sourceMethod;
            SourceFile = sourceFile;
            SourceLineNumber = sourceLineNumber;
        }

        public override string ToString()
        {
            var result = new System.Text.StringBuilder();
            result.AppendLine($"[{Code}] {Message}");
            
            if (!string.IsNullOrWhiteSpace(SAPCode))
                result.AppendLine($"SAP Code: {SAPCode}");
                
            if (!string.IsNullOrWhiteSpace(LineName))
                result.AppendLine($"Line Name: {LineName}");
                
            if (!string.IsNullOrWhiteSpace(Details))
                result.AppendLine($"Details: {Details}");

            if (!string.IsNullOrWhiteSpace(SourceMethod))
                result.AppendLine($"Location: {SourceMethod}");

            // The file line needs both a non-blank file and a positive line number, so with the
            // default 0 it is left out even when a file name is present.
            if (!string.IsNullOrWhiteSpace(SourceFile) && SourceLineNumber > 0)
                result.AppendLine($"File: {SourceFile}:{SourceLineNumber}");

            // Only the exception's message is written, not its type, inner exception or stack
            // trace.
            if (Exception != null)
                result.AppendLine($"Exception: {Exception.Message}");

            return result.ToString();
        }
    }
}
