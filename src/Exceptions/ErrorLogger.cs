/*
 * Keeps an in-memory, lock-guarded list of error records and mirrors each one into a per-day text
 * file under the local application data folder. Callers record errors through LogError or
 * LogElementError. Both capture the calling method from the stack, build an ErrorInfo, and append
 * it first to the list and then to the file. Query methods return filtered copies of the list
 * taken under the same lock. ExportErrors writes the whole list as a CSV on the desktop with an
 * HTML report beside it, and ShowErrorSummary shows a Revit dialog with the count and the newest
 * five entries.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Autodesk.Revit.DB;
using System.Text;
using System.Drawing.Imaging;
using Autodesk.Revit.DB;
using System.Drawing.Drawing2D;
using Transform = Autodesk.Revit.DB.Transform;
using Autodesk.Revit.UI;
using System.Linq;
using System.Diagnostics;
using System.Reflection;

namespace Busbar_2025.EasyBusbarEntegration.Exceptions
    {
        public static class ErrorLogger
        {
            /// <summary>
            /// Grows without bound until ClearErrors is called. Every read and write goes through
            /// _lock, and readers get copies so they can enumerate outside the lock.
            /// </summary>
            private static readonly List<ErrorInfo> _errors = new List<ErrorInfo>();
            private static readonly object _lock = new object();

            /// <summary>
            /// Hata bilgisini günlüğe kaydeder
            /// </summary>
            public static void LogError(ErrorCode code, string message, string details, Exception exception = null)
            {
                // Çağıran metodu bul
                StackFrame frame = new StackFrame(1, true);
                // Frame 1 is whoever called this method, so the recorded method, file and line
                // point at the logging site. Without symbols the file name is null and becomes
                // Unknown, and the line number is 0.
                string sourceMethod = frame.GetMethod()?.Name ?? "Unknown";
                string sourceFile = frame.GetFileName() ?? "Unknown";
                int lineNumber = frame.GetFileLineNumber();

                // Plain errors carry an empty SAP code and line name, so LogToFile and the HTML
                // detail block skip those fields for them.
                var error = new ErrorInfo(code, message, details, "", "", exception, sourceMethod, sourceFile, lineNumber);

                // The list is updated before the file write, so the in-memory record exists even
                // if writing the file fails silently.
                lock (_lock)
                {
                    _errors.Add(error);
                }

                // Dosyaya günlük
                LogToFile(error);
            }

            /// <summary>
            /// BusbarElementData için özel hata günlüğe kaydetme metodu
            /// </summary>
            public static void LogElementError(ErrorCode code, string message,
                ElementJsonDatas elementData, ElementJsonDatas rootElementData = null,
                Exception exception = null, string additionalDetails = null)
            {
                // BusbarElementData'dan bilgileri çıkar
                string sapCode = "0";
                // sapCode stays "0" and lineName stays "N/A" when neither the element nor the root
                // data supplies a value.
                string lineName = "N/A";
                string details = "";

                // Çağıran metodu bul
                StackFrame frame = new StackFrame(1, true);
                // Same caller-frame lookup as LogError. It has to be taken directly in this
                // method; inside a helper, frame 1 would point at this method instead of its
                // caller.
                string sourceMethod = frame.GetMethod()?.Name ?? "Unknown";
                string sourceFile = frame.GetFileName() ?? "Unknown";
                int lineNumber = frame.GetFileLineNumber();

                // Extraction is wrapped so that a throwing property getter only appends a note to
                // details instead of losing the whole entry.
                try
                {
                    if (elementData != null)
                    {
                        sapCode = elementData.SAPCode?.ToString() ?? "0";

                        if (!string.IsNullOrWhiteSpace(elementData.MODUL_KODU))
                        {
                            details += $"Module Code: {elementData.MODUL_KODU}";
                        }
                    }

                    // Kök elementten lineName al
                    if (rootElementData != null)
                    {
                        // lineName comes only from the root element, never from elementData
                        // itself.
                        if (!string.IsNullOrWhiteSpace(rootElementData.lineName))
                        {
                            lineName = rootElementData.lineName;
                        }

                        if (details.Length > 0)
                        {
                            details += ", "; // Virgülle ayır
                        }

                        if (!string.IsNullOrWhiteSpace(rootElementData.ANA_URUN_GRUBU) &&
                            !string.IsNullOrWhiteSpace(rootElementData.ILETKEN_CINSI))
                        {
                            // Example: MODUL_KODU "M1" with a root whose ANA_URUN_GRUBU is "A" and
                            // ILETKEN_CINSI is "B" gives details "Module Code: M1, Product: A-B".
                            details += $"Product: {rootElementData.ANA_URUN_GRUBU}-{rootElementData.ILETKEN_CINSI}";
                        }
                    }

                    // Ek detaylar varsa ekle
                    if (!string.IsNullOrWhiteSpace(additionalDetails))
                    {
                        if (!string.IsNullOrWhiteSpace(details))
                        {
                            // Extra details go on their own line after the module and product
                            // text.
                            details += Environment.NewLine;
                        }
                        details += additionalDetails;
                    }
                }
                catch (Exception ex)
                {
                    // Veri çıkarma sırasında hata - temel bilgileri ekle
                    details += $"{Environment.NewLine}Error extracting data: {ex.Message}";
                }

                // Özel exception detaylarını varsa ekle
                if (exception is IndexOutOfRangeException)
                {
                    // Only IndexOutOfRangeException gets the filtered stack trace with source
                    // lines appended to details.
                    details += $"{Environment.NewLine}Array Index Error Details:";
                    details += $"{Environment.NewLine}{GetDetailedStackTrace(exception)}";
                }

                // Unlike LogError, this entry carries a SAP code and line name, which the per-SAP
                // and per-line queries and the HTML summary rely on.
                var error = new ErrorInfo(
                    code,
                    message,
                    details,
                    sapCode,
                    lineName,
                    exception,
                    sourceMethod,
                    sourceFile,
                    lineNumber);

                lock (_lock)
                {
                    _errors.Add(error);
                }

                LogToFile(error);
            }

            /// <summary>
            /// Exception'dan detaylı stack trace bilgisi alır
            /// </summary>
            private static string GetDetailedStackTrace(Exception ex)
            {
                // A null exception yields an empty string, which callers write as-is.
                if (ex == null) return string.Empty;

                StringBuilder sb = new StringBuilder();
                // Passing true asks for file and line data, which is present only when symbols are
                // available.
                StackTrace st = new StackTrace(ex, true);
                StackFrame[] frames = st.GetFrames();

                // Exception'ın olduğu noktayı belirle
                for (int i = 0; i < frames?.Length; i++)
                {
                    // If GetFrames returns null, frames?.Length is null and the comparison is
                    // false, so the loop never runs and the result is empty.
                    var frame = frames[i];
                    var method = frame.GetMethod();
                    // A frame with no method or type gets an empty declaring type and is kept.
                    // Types starting with System. are dropped unless their name also contains
                    // Busbar.
                    string declaringType = method?.DeclaringType?.FullName ?? "";

                    // Sistem kütüphanelerini atla
                    if (declaringType.StartsWith("System.") && !declaringType.Contains("Busbar"))
                        continue;

                    sb.AppendLine($"  at {declaringType}.{method?.Name}()");

                    // Kaynak dosya ve satır bilgisi varsa ekle
                    string file = frame.GetFileName();
                    if (!string.IsNullOrWhiteSpace(file))
                    {
                        int line = frame.GetFileLineNumber();
                        sb.AppendLine($"     in {Path.GetFileName(file)}:line {line}");

                        // Satır içeriğini almaya çalış
                        try
                        {
                            // The source path is the one recorded in the symbols, so the code line
                            // appears only when that file exists on this machine. The line must
                            // lie in 1..length to index fileLines[line - 1].
                            if (File.Exists(file) && line > 0)
                            {
                                string[] fileLines = File.ReadAllLines(file);
                                if (line <= fileLines.Length)
                                {
                                    sb.AppendLine($"     Code: {fileLines[line - 1].Trim()}");
                                }
                            }
                        }
                        catch
                        {
                            // Dosya okuma hatası - görmezden gel
                        }
                    }
                }

                return sb.ToString();
            }

            /// <summary>
            /// Tüm hata bilgilerini alır
            /// </summary>
            public static List<ErrorInfo> GetErrors()
            {
                lock (_lock)
                {
                    // ToList returns a copy, so later logging does not change a list the caller
                    // already holds.
                    return _errors.ToList();
                }
            }

            /// <summary>
            /// Tüm hata bilgilerini temizler
            /// </summary>
            public static void ClearErrors()
            {
                lock (_lock)
                {
                    // Clears memory only; the daily log files on disk are kept.
                    _errors.Clear();
                }
            }

            /// <summary>
            /// Belirli bir hata kodundaki tüm hataları alır
            /// </summary>
            public static List<ErrorInfo> GetErrorsByCode(ErrorCode code)
            {
                lock (_lock)
                {
                    // Exact enum match; an empty list is returned when nothing matches.
                    return _errors.Where(e => e.Code == code).ToList();
                }
            }

            /// <summary>
            /// SAP kodu belirli olan hataları alır
            /// </summary>
            public static List<ErrorInfo> GetErrorsBySAPCode(string sapCode)
            {
                lock (_lock)
                {
                    // Exact, case-sensitive equality. Entries from LogError have an empty SAP
                    // code, so passing "" returns them.
                    return _errors.Where(e => e.SAPCode == sapCode).ToList();
                }
            }

            /// <summary>
            /// Belirli bir line adına sahip hataları alır
            /// </summary>
            public static List<ErrorInfo> GetErrorsByLineName(string lineName)
            {
                lock (_lock)
                {
                    // Entries from LogError have an empty line name, while LogElementError entries
                    // without a usable root name have "N/A".
                    return _errors.Where(e => e.LineName == lineName).ToList();
                }
            }

            /// <summary>
            /// Belirli bir mesajı içeren hataları alır
            /// </summary>
            public static List<ErrorInfo> GetErrorsByMessage(string contains)
            {
                lock (_lock)
                {
                    // Substring match. Entries whose message is null are skipped by the == true
                    // test instead of throwing.
                    return _errors.Where(e => e.Message?.Contains(contains) == true).ToList();
                }
            }

            /// <summary>
            /// Kaynak metod adına göre hataları filtreler
            /// </summary>
            public static List<ErrorInfo> GetErrorsBySourceMethod(string methodName)
            {
                lock (_lock)
                {
                    // Substring match, so "Load" matches both "Load" and "LoadAll".
                    return _errors.Where(e => e.SourceMethod?.Contains(methodName) == true).ToList();
                }
            }

            /// <summary>
            /// Belirli bir exception türündeki hataları filtreler
            /// </summary>
            public static List<ErrorInfo> GetErrorsByExceptionType(Type exceptionType)
            {
                lock (_lock)
                {
                    // Compares exact runtime types, so a derived exception does not match its base
                    // type, and entries without an exception never match.
                    return _errors.Where(e => e.Exception?.GetType() == exceptionType).ToList();
                }
            }

            /// <summary>
            /// Belirli kodda hata var mıdır
            /// </summary>
            public static bool HasErrorsOfCode(ErrorCode code)
            {
                lock (_lock)
                {
                    // Stops at the first matching entry instead of building a list.
                    return _errors.Any(e => e.Code == code);
                }
            }

            /// <summary>
            /// Toplam hata sayısını döndürür
            /// </summary>
            public static int GetErrorCount()
            {
                lock (_lock)
                {
                    return _errors.Count;
                }
            }

            /// <summary>
            /// Hata günlüğünü dosyaya kaydeder
            /// </summary>
            private static void LogToFile(ErrorInfo error)
            {
                // Every failure inside, including folder creation or a locked file, is swallowed
                // so that logging never throws back into the caller.
                try
                {
                    // Same folder that OpenLogFolder builds and opens; the two path constructions
                    // must stay in step.
                    string logDir = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "VELVEREN Busbar",
                        "Logs");

                    // Log klasörünün var olduğundan emin ol
                    if (!Directory.Exists(logDir))
                    {
                        Directory.CreateDirectory(logDir);
                    }

                    // Günlük bir log dosyası kullanacağız
                    string logFile = Path.Combine(
                        logDir,
                        $"ErrorLog_{DateTime.Now:yyyyMMdd}.txt");

                    // Log mesajı oluştur
                    StringBuilder sb = new StringBuilder();
                    // The file is named from the local date at write time, so entries logged
                    // either side of midnight land in two files. Each entry starts with its own
                    // stored timestamp.
                    sb.AppendLine($"[{error.Timestamp:yyyy-MM-dd HH:mm:ss}] [{error.Code}] {error.Message}");

                    if (!string.IsNullOrWhiteSpace(error.SAPCode))
                        sb.AppendLine($"SAP Code: {error.SAPCode}");

                    if (!string.IsNullOrWhiteSpace(error.LineName))
                        sb.AppendLine($"Line Name: {error.LineName}");

                    if (!string.IsNullOrWhiteSpace(error.Details))
                        sb.AppendLine($"Details: {error.Details}");

                    if (!string.IsNullOrWhiteSpace(error.SourceMethod))
                        sb.AppendLine($"Method: {error.SourceMethod}");

                    // The source line is written only when a path exists and the line number is
                    // positive; without symbols it is 0 and is left out.
                    if (!string.IsNullOrWhiteSpace(error.SourceFile) && error.SourceLineNumber > 0)
                        sb.AppendLine($"Source: {Path.GetFileName(error.SourceFile)}:{error.SourceLineNumber}");

                    if (error.Exception != null)
                    {
                        sb.AppendLine($"Exception: {error.Exception.Message}");

                        // Özel exception türleri için ek bilgi
                        if (error.Exception is IndexOutOfRangeException)
                        {
                            // IndexOutOfRangeException entries get the filtered trace with source
                            // lines; all others get the raw StackTrace text.
                            sb.AppendLine("Detailed Stack Trace:");
                            sb.AppendLine(GetDetailedStackTrace(error.Exception));
                        }
                        else
                        {
                            sb.AppendLine($"StackTrace: {error.Exception.StackTrace}");
                        }
                    }

                    // A line of 50 dashes ends each entry, so entries can be told apart in the
                    // appended file.
                    sb.AppendLine(new string('-', 50)); // Ayırıcı çizgi

                    // Dosyaya ekle
                    File.AppendAllText(logFile, sb.ToString(), Encoding.UTF8);
                }
                catch
                {
                    // Dosyaya loglama sırasında hata olursa - sessizce devam et
                    // Sonsuz döngüyü önlemek için neler yaptığımızı loglayamayız
                }
            }

            /// <summary>
            /// Hata bilgilerini masaüstüne CSV dosyası olarak kaydeder
            /// </summary>
            public static void ExportErrors()
            {
                try
                {
                    string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    // A timestamp down to the second keeps repeated exports from reusing a name
                    // unless two exports run within the same second.
                    string exportPath = Path.Combine(desktopPath, $"VELVEREN_Busbar_Errors_{DateTime.Now:yyyyMMdd_HHmmss}.csv");

                    // false means an existing file of that name is overwritten, not appended.
                    using (var writer = new StreamWriter(exportPath, false, Encoding.UTF8))
                    {
                        // CSV başlığı
                        writer.WriteLine("Timestamp,Code,LineName,SAPCode,SourceMethod,SourceFile,LineNumber,Message,Details,Exception");

                        // The lock is held for the whole enumeration, so no entry is added or
                        // cleared while rows are being written.
                        lock (_lock)
                        {
                            foreach (var error in _errors)
                            {
                                // CSV formatta değerleri hazırla (virgülleri ve çift tırnakları escape et)
                                string sapCode = string.IsNullOrWhiteSpace(error.SAPCode) ? "0" : error.SAPCode;
                                // Blank values are written as "0" and "N/A", the same defaults
                                // LogElementError uses.
                                string lineName = string.IsNullOrWhiteSpace(error.LineName) ? "N/A" : error.LineName;

                                // Every field is wrapped in quotes and EscapeCsv doubles inner
                                // quotes, so commas and line breaks inside messages or details
                                // stay within one CSV field.
                                writer.WriteLine(
                                    $"\"{error.Timestamp:yyyy-MM-dd HH:mm:ss}\"," +
                                    $"\"{error.Code}\"," +
                                    $"\"{EscapeCsv(lineName)}\"," +
                                    $"\"{EscapeCsv(sapCode)}\"," +
                                    $"\"{EscapeCsv(error.SourceMethod)}\"," +
                                    $"\"{EscapeCsv(Path.GetFileName(error.SourceFile))}\"," +
                                    $"\"{error.SourceLineNumber}\"," +
                                    $"\"{EscapeCsv(error.Message)}\"," +
                                    $"\"{EscapeCsv(error.Details)}\"," +
                                    $"\"{EscapeCsv(error.Exception?.Message)}\""
                                );
                            }
                        }
                    }

                    // Ayrıca HTML raporu da oluştur
                    string htmlPath = exportPath.Replace(".csv", ".html");
                    // The HTML file takes the CSV name with .html in place of .csv. It is written
                    // before the dialog appears, and its own failures are caught inside, so they
                    // do not stop this dialog.
                    ExportDetailedHtmlReport(htmlPath);

                    TaskDialog td = new TaskDialog("Error Export")
                    {
                        MainInstruction = "Hatalar dışa aktarıldı",
                        MainContent = $"CSV: {exportPath}\nHTML: {htmlPath}"
                    };
                    td.Show();
                }
                catch (Exception ex)
                {
                    // A failure while writing the CSV skips the HTML report and shows only this
                    // message.
                    TaskDialog.Show("Error Export", $"Dışa aktarma hatası: {ex.Message}");
                }
            }

            /// <summary>
            /// CSV için değerleri escape eder
            /// </summary>
            private static string EscapeCsv(string s)
            {
                if (string.IsNullOrEmpty(s)) return "";
                // Example: a"b becomes a""b; null and empty both become an empty string.
                return s.Replace("\"", "\"\"");
            }

            /// <summary>
            /// Detaylı HTML rapor oluşturur
            /// </summary>
            private static void ExportDetailedHtmlReport(string filePath)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();

                    sb.AppendLine("<!DOCTYPE html>");
                    sb.AppendLine("<html lang=\"en\"><head><meta charset=\"UTF-8\">");
                    sb.AppendLine("<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">");
                    sb.AppendLine("<title>VELVEREN Busbar Error Report</title>");
                    sb.AppendLine("<style>");
                    sb.AppendLine("body{font-family:Arial, sans-serif; margin:20px;} h1{color:#333;}");
                    sb.AppendLine(".error-table{width:100%; border-collapse:collapse; margin-bottom:20px;}");
                    sb.AppendLine(".error-table th,.error-table td{border:1px solid #ddd; padding:8px; text-align:left;}");
                    sb.AppendLine(".error-table th{background:#f2f2f2;} .error-table tr:nth-child(even){background:#f9f9f9;}");
                    sb.AppendLine(".error-details{background:#f8f8f8; padding:10px; border-left:3px solid #ccc; margin-bottom:20px;}");
                    sb.AppendLine(".error-message{color:#d9534f; font-weight:bold;} .error-location{color:#5bc0de;}");
                    sb.AppendLine(".error-stack{font-family:'Courier New', monospace; white-space:pre-wrap; background:#f5f5f5; padding:10px; border:1px solid #ddd;}");
                    sb.AppendLine(".summary{margin-bottom:20px;} .summary table{width:320px; border-collapse:collapse;}");
                    sb.AppendLine(".summary th,.summary td{border:1px solid #ddd; padding:8px;} .summary th{background:#f2f2f2;}");
                    sb.AppendLine("</style></head><body>");

                    sb.AppendLine($"<h1>VELVEREN Busbar Error Report - {DateTime.Now:yyyy-MM-dd HH:mm:ss}</h1>");

                    // Hata özeti
                    sb.AppendLine("<div class=\"summary\"><h2>Error Summary</h2><table>");
                    List<ErrorInfo> errorSnapshot;
                    // One snapshot feeds the summary, the list and the details, so all three agree
                    // even if errors are logged during the export.
                    lock (_lock) { errorSnapshot = _errors.ToList(); }
                    sb.AppendLine($"<tr><th>Total Errors</th><td>{errorSnapshot.Count}</td></tr>");
                    // Keeps the top three by count: codes A, A, B, C, C, C give C: 3, A: 2, B: 1.
                    // OrderByDescending is stable, so ties keep the order in which their groups
                    // first appear.
                    List<(ErrorCode Code, int Count)> topCodes = errorSnapshot
                        .GroupBy(e => e.Code)
                        .Select(g => (Code: g.Key, Count: g.Count()))
                        .OrderByDescending(x => x.Count)
                        .Take(3)
                        .ToList();
                    sb.AppendLine(
                        $"<tr><th>Top Error Types</th><td>" +
                        string.Join("<br>", topCodes.Select(x => $"{System.Net.WebUtility.HtmlEncode(x.Code.ToString())}: {x.Count}")) +
                        "</td></tr>"
                        );
                    List<(string Line, int Count)> topLines = errorSnapshot
                        .Where(e => !string.IsNullOrWhiteSpace(e.LineName))
                        .GroupBy(e => e.LineName)
                        .Select(g => (Line: g.Key, Count: g.Count()))
                        .OrderByDescending(x => x.Count)
                        .Take(3)
                        .ToList();
                    // The line row is omitted when no entry has a line name, while the locations
                    // row below is always written, even if empty.
                    if (topLines.Any())
                    {
                        sb.AppendLine(
                        $"<tr><th>Top Lines with Errors</th><td>" +
                        string.Join("<br>", topLines.Select(x => $"{System.Net.WebUtility.HtmlEncode(x.Line)}: {x.Count}")) +
                        "</td></tr>"
                        );
                    }
                    List<(string Method, int Count)> topMethods = errorSnapshot
                        .Where(e => !string.IsNullOrWhiteSpace(e.SourceMethod))
                        .GroupBy(e => e.SourceMethod)
                        .Select(g => (Method: g.Key, Count: g.Count()))
                        .OrderByDescending(x => x.Count)
                        .Take(3)
                        .ToList();
                    sb.AppendLine(
                        $"<tr><th>Top Error Locations</th><td>" +
                        string.Join("<br>", topMethods.Select(x => $"{System.Net.WebUtility.HtmlEncode(x.Method)}: {x.Count}")) +
                        "</td></tr>"
                        );

                    sb.AppendLine("</table></div>");

                    // Hata tablosu
                    sb.AppendLine("<h2>Error List</h2>");
                    sb.AppendLine("<table class=\"error-table\"><tr>");
                    sb.AppendLine("<th>Time</th><th>Code</th><th>Line Name</th><th>SAP Code</th><th>Location</th><th>Message</th></tr>");

                    foreach (var error in errorSnapshot)
                    {
                        // Location is the method name, followed by (file:line) when a positive
                        // line number is known.
                        string location = error.SourceMethod;
                        if (!string.IsNullOrWhiteSpace(error.SourceFile) && error.SourceLineNumber > 0)
                        {
                            location += $" ({Path.GetFileName(error.SourceFile)}:{error.SourceLineNumber})";
                        }

                        sb.AppendLine("<tr>");
                        // The list shows only the time of day; the full date appears in the detail
                        // block.
                        sb.AppendLine($"<td>{error.Timestamp:HH:mm:ss}</td>");
                        sb.AppendLine($"<td>{System.Net.WebUtility.HtmlEncode(error.Code.ToString())}</td>");
                        sb.AppendLine($"<td>{System.Net.WebUtility.HtmlEncode(error.LineName ?? "")}</td>");
                        sb.AppendLine($"<td>{System.Net.WebUtility.HtmlEncode(error.SAPCode ?? "")}</td>");
                        sb.AppendLine($"<td>{System.Net.WebUtility.HtmlEncode(location ?? "")}</td>");
                        sb.AppendLine($"<td>{System.Net.WebUtility.HtmlEncode(error.Message ?? "")}</td>");
                        sb.AppendLine("</tr>");
                    }

                    sb.AppendLine("</table>");

                    // Detaylı hata bilgileri
                    sb.AppendLine("<h2>Detailed Error Information</h2>");

                    foreach (var error in errorSnapshot)
                    {
                        sb.AppendLine("<div class=\"error-details\">");
                        sb.AppendLine($"<h3 class=\"error-message\">[{System.Net.WebUtility.HtmlEncode(error.Code.ToString())}] {System.Net.WebUtility.HtmlEncode(error.Message ?? "")}</h3>");
                        sb.AppendLine("<p>");

                        if (!string.IsNullOrWhiteSpace(error.SAPCode))
                            sb.AppendLine($"<strong>SAP Code:</strong> {System.Net.WebUtility.HtmlEncode(error.SAPCode)}<br>");

                        if (!string.IsNullOrWhiteSpace(error.LineName))
                            sb.AppendLine($"<strong>Line Name:</strong> {System.Net.WebUtility.HtmlEncode(error.LineName)}<br>");

                        // Text is HTML-encoded before newlines become <br>, so the inserted tags
                        // are not themselves escaped.
                        if (!string.IsNullOrWhiteSpace(error.Details))
                            sb.AppendLine($"<strong>Details:</strong> {System.Net.WebUtility.HtmlEncode(error.Details).Replace("\n", "<br>")}<br>");

                        sb.AppendLine($"<strong>Time:</strong> {error.Timestamp:yyyy-MM-dd HH:mm:ss}<br>");

                        if (!string.IsNullOrWhiteSpace(error.SourceMethod))
                            sb.AppendLine($"<span class=\"error-location\"><strong>Method:</strong> {System.Net.WebUtility.HtmlEncode(error.SourceMethod)}</span><br>");

                        if (!string.IsNullOrWhiteSpace(error.SourceFile) && error.SourceLineNumber > 0)
                            sb.AppendLine($"<span class=\"error-location\"><strong>File:</strong> {System.Net.WebUtility.HtmlEncode(Path.GetFileName(error.SourceFile))}:{error.SourceLineNumber}</span><br>");

                        sb.AppendLine("</p>");

                        // Exception detayları
                        if (error.Exception != null)
                        {
                            sb.AppendLine("<div class=\"error-stack\">");
                            sb.AppendLine($"<strong>Exception:</strong> {System.Net.WebUtility.HtmlEncode(error.Exception.GetType().Name)}: {System.Net.WebUtility.HtmlEncode(error.Exception.Message)}<br><br>");

                            // IndexOutOfRangeException için özel geliştirilmiş stack trace
                            if (error.Exception is IndexOutOfRangeException)
                            {
                                sb.AppendLine("<strong>Detailed Stack Trace:</strong><br>");
                                sb.AppendLine(System.Net.WebUtility.HtmlEncode(GetDetailedStackTrace(error.Exception)).Replace("\n", "<br>"));
                            }
                            else
                            {
                                sb.AppendLine("<strong>Stack Trace:</strong><br>");
                                sb.AppendLine(System.Net.WebUtility.HtmlEncode(error.Exception.StackTrace).Replace("\n", "<br>"));
                            }

                            sb.AppendLine("</div>");
                        }

                        sb.AppendLine("</div>");
                    }

                    sb.AppendLine("</body></html>");

                    // Overwrites any existing file at filePath.
                    File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    TaskDialog.Show("Error Logger", $"HTML rapor oluşturulamadı: {ex.Message}");
                }
            }

        /// <summary>
        /// Revit arayüzünde hataları kısa bir diyalogla gösterir
        /// </summary>
        public static void ShowErrorSummary(Autodesk.Revit.DB.Document doc)
        {
            // Nothing is shown when no errors are recorded.
            if (GetErrorCount() == 0) return;

            try
            {
                // Skips all but the last five: with 8 errors it skips 3, and with 3 errors it
                // skips 0 and shows them all.
                var newest = GetErrors().Skip(Math.Max(0, GetErrorCount() - 5)).ToList();
                StringBuilder sb = new StringBuilder();
                sb.AppendLine($"Toplam hata: {GetErrorCount()}");
                sb.AppendLine();
                sb.AppendLine("Son 5 hata:");
                foreach (var e in newest)
                {
                    sb.AppendLine($"- [{e.Code}] {e.Message}");
                }

                TaskDialog td = new TaskDialog("VELVEREN Busbar - Errors")
                {
                    MainInstruction = "İşlem sırasında hatalar oluştu.",
                    MainContent = sb.ToString(),
                    ExpandedContent = "Ayrıntılar LocalAppData\\VELVEREN Busbar\\Logs klasörüne yazıldı. İsterseniz CSV/HTML dışa aktarım yapabilirsiniz.",
                    CommonButtons = TaskDialogCommonButtons.Close
                };
                td.Show();
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error Logger", $"Hata özetini gösterirken sorun oluştu: {ex.Message}");
            }
        }

        /// <summary>
        /// Log klasörünü açar
        /// </summary>
        public static void OpenLogFolder()
        {
            try
            {
                string logDir = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VELVEREN Busbar",
                    "Logs");

                // The folder is created first, so there is something to open even before any error
                // is logged. UseShellExecute lets the shell open the directory in a file browser
                // instead of trying to run it as a program.
                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);

                // Klasörü aç
                Process.Start(new ProcessStartInfo
                {
                    FileName = logDir,
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                TaskDialog.Show("Error Logger", $"Klasör açılamadı: {ex.Message}");
            }
        }
    }
}
