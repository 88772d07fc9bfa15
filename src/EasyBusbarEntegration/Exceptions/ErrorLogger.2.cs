/*
 * Keeps error records in one static in-memory list, writes each one to a daily text log file, and
 * lets the user browse or export them. LogError and LogElementError read the calling method, file
 * and line from the stack, build an ErrorInfo, add it to the list and write it to disk straight
 * away. The query methods filter that same list. ShowErrorDialog shows the list in a modal window,
 * and that window's export button writes a CSV file and an HTML report from it. Entries stay until
 * ClearErrors is called, so every view covers everything logged since the last clear.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;

namespace Busbar_2019_2020_2021.EasyBusbarEntegration.Exceptions
{
    public static class ErrorLogger
    {
        /// <summary>
        /// Shared by every method here. Entries are appended only by the two logging methods, in
        /// the order they were logged, and are removed only by ClearErrors.
        /// </summary>
        private static List<ErrorInfo> errors = new List<ErrorInfo>();

        /// <summary>
        /// Records an error with free-text details and no element data, so SAPCode and LineName are
        /// stored as empty strings. LogToFile then leaves out those two lines, because it skips
        /// empty values.
        /// </summary>
        public static void LogError(ErrorCode code, string message, string details, Exception exception = null)
        {
            // Frame 1 is the method that called LogError, not LogError itself. File name and line
            // are known only when debug symbols are present; otherwise the file falls back to
            // "Unknown" and the line number is 0.
            StackFrame frame = new StackFrame(1, true);
            string sourceMethod = frame.GetMethod()?.Name ?? "Unknown";
            string sourceFile = frame.GetFileName() ?? "Unknown";
            int lineNumber = frame.GetFileLineNumber();

            var error = new ErrorInfo(
                code,
                message,
                details,
                "",
                "",
                exception,
                sourceMethod,
                sourceFile,
                lineNumber
            );
            
            // Added to memory before the disk write, so the entry still appears in the dialog and
            // exports even if the file write fails.
            errors.Add(error);
            LogToFile(error);
        }

        /// <summary>
        /// Records an error tied to an element and, optionally, its root element. Their fields
        /// become the SAPCode, the line name and a readable location string, which is stored as the
        /// error's Details.
        /// </summary>
        public static void LogElementError(
            ErrorCode code, 
            string message, 
            ElementJsonDatas elementData, 
            ElementJsonDatas rootElementData = null,
            Exception exception = null,
            string additionalDetails = null)
        {
            // Defaults used when element data is missing. ExportErrors applies the same "0" and
            // "N/A" to empty values.
            string sapCode = "0";
            string lineName = "N/A";
            string location = "";
            
            StackFrame frame = new StackFrame(1, true);
            string sourceMethod = frame.GetMethod()?.Name ?? "Unknown";
            string sourceFile = frame.GetFileName() ?? "Unknown";
            int lineNumber = frame.GetFileLineNumber();
            
            // Worked example: MODUL_KODU "M1", root lineName "L2", ANA_URUN_GRUBU "X",
            // ILETKEN_CINSI "Y" and additionalDetails "d" give lineName "L2" and location "Module
            // Code: M1, Product: X-Y", followed by a newline and "d".
            try
            {
                if (elementData != null)
                {
                    // A null SAPCode falls back to "0"; any other value is stored through
                    // ToString.
                    sapCode = elementData.SAPCode?.ToString() ?? "0";
                    location += $"Module Code: {elementData.MODUL_KODU}";
                }
                
                if (rootElementData != null)
                {
                    // A null or empty line name on the root keeps the "N/A" default.
                    if (!string.IsNullOrEmpty(rootElementData.lineName))
                        lineName = rootElementData.lineName;
                        
                    if (location.Length > 0) location += ", ";
                    
                    // The product part is written only when both fields are non-empty.
                    if (!string.IsNullOrEmpty(rootElementData.ANA_URUN_GRUBU) && 
                        !string.IsNullOrEmpty(rootElementData.ILETKEN_CINSI))
                    {
                        location += $"Product: {rootElementData.ANA_URUN_GRUBU}-{rootElementData.ILETKEN_CINSI}";
                    }
                }
                
                // Extra details go on their own line; the newline is added only when location
                // already holds text.
                if (!string.IsNullOrEmpty(additionalDetails))
                {
                    if (!string.IsNullOrEmpty(location)) location += "\n";
                    location += additionalDetails;
                }
            }
            catch (Exception ex)
            {
                // If reading element properties throws, the error is still logged. The location
                // text built so far is kept, and the failure message is appended to it.
                location += $"\nError extracting data: {ex.Message}";
            }
            
            // Add extra detail for index out of range exceptions
            if (exception is IndexOutOfRangeException)
            {
                // The filtered trace with source lines is put into Details here. LogToFile, the
                // tooltip, the details box and the HTML report each add their own trace for this
                // exception type as well.
                location += "\nArray Index Error Details:";
                location += "\n" + GetDetailedStackTrace(exception);
            }

            // Unlike LogError, this stores the built location string as Details and passes the
            // extracted SAPCode and line name.
            var error = new ErrorInfo(
                code,
                message,
                location,
                sapCode,
                lineName,
                exception,
                sourceMethod,
                sourceFile,
                lineNumber
            );
            
            errors.Add(error);
            LogToFile(error);
        }

        /// <summary>
        /// Builds a trace that keeps frames from this program and drops framework frames. For each
        /// kept frame it adds the file name, the line and, when the source file exists on disk, the
        /// text of that line.
        /// </summary>
        private static string GetDetailedStackTrace(Exception ex)
        {
            if (ex == null) return string.Empty;
            
            StringBuilder sb = new StringBuilder();
            // Passing true asks for file and line information, which exists only when debug
            // symbols are loaded.
            StackTrace st = new StackTrace(ex, true);
            
            // Get all frames except system frames
            foreach (StackFrame frame in st.GetFrames())
            {
                MethodBase method = frame.GetMethod();
                // A frame is skipped when its type's full name starts with "System." and does not
                // contain "Busbar". Frames with no declaring type are kept.
                if (method.DeclaringType != null && 
                    method.DeclaringType.FullName.StartsWith("System.") &&
                    !method.DeclaringType.FullName.Contains("Busbar"))
                    continue;
                
                // Add method info
                sb.AppendLine($"  at {method.DeclaringType?.FullName}.{method.Name}()");
                
                // Add file and line info if available
                string file = frame.GetFileName();
                // Frames without a file name still show the method line, but no location and no
                // code.
                if (!string.IsNullOrEmpty(file))
                {
                    int line = frame.GetFileLineNumber();
                    sb.AppendLine($"     in {Path.GetFileName(file)}:line {line}");
                    
                    // Try to extract the actual source line of code
                    try
                    {
                        // Reads the source file from the path recorded in the symbols, so the code
                        // line appears only on a machine where that file exists at that path.
                        if (File.Exists(file) && line > 0)
                        {
                            string[] lines = File.ReadAllLines(file);
                            if (line <= lines.Length)
                            {
                                sb.AppendLine($"     Code: {lines[line - 1].Trim()}");
                            }
                        }
                    }
                    catch { }
                }
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Returns the shared list itself, not a copy. Adding or removing items through it changes
        /// what later queries, the dialog and the exports see.
        /// </summary>
        public static List<ErrorInfo> GetErrors() => errors;
        
        /// <summary>
        /// Also empties what ShowErrorDialog and the exports will show; log files already written
        /// are left as they are.
        /// </summary>
        public static void ClearErrors() => errors.Clear();

        /// <summary>
        /// The filter methods below build new lists from the shared one, so changing their results
        /// leaves the store unchanged.
        /// </summary>
        public static List<ErrorInfo> GetErrorsByCode(ErrorCode code) => 
            errors.Where(e => e.Code == code).ToList();
            
        public static List<ErrorInfo> GetErrorsBySAPCode(string sapCode) => 
            errors.Where(e => e.SAPCode == sapCode).ToList();
            
        public static List<ErrorInfo> GetErrorsByLineName(string lineName) => 
            errors.Where(e => e.LineName == lineName).ToList();
            
        /// <summary>
        /// A case-sensitive substring match; entries with a null message never match.
        /// </summary>
        public static List<ErrorInfo> GetErrorsByMessage(string messageContains) => 
            errors.Where(e => e.Message?.Contains(messageContains) ?? false).ToList();
            
        /// <summary>
        /// Also a substring match, so "Load" matches both "Load" and "LoadElements".
        /// </summary>
        public static List<ErrorInfo> GetErrorsBySourceMethod(string methodName) => 
            errors.Where(e => e.SourceMethod?.Contains(methodName) ?? false).ToList();
            
        /// <summary>
        /// Compares exact runtime types, so asking for a base type such as Exception returns no
        /// IndexOutOfRangeException entries.
        /// </summary>
        public static List<ErrorInfo> GetErrorsByExceptionType(Type exceptionType) => 
            errors.Where(e => e.Exception?.GetType() == exceptionType).ToList();
        
        public static bool HasErrorsOfCode(ErrorCode code) => 
            errors.Any(e => e.Code == code);
        
        public static int GetErrorCount() => errors.Count;

        /// <summary>
        /// Appends one text block per error to a log file under the local application data folder,
        /// creating the folder on first use.
        /// </summary>
        private static void LogToFile(ErrorInfo error)
        {
            try
            {
                string logPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "VELVEREN Busbar",
                    "Logs"
                );
                
                if (!Directory.Exists(logPath))
                    Directory.CreateDirectory(logPath);
                    
                // One file per calendar day, named from the current date as yyyyMMdd. The file is
                // chosen by the time of writing, while the header line uses the error's own
                // Timestamp.
                string filename = Path.Combine(logPath, $"ErrorLog_{DateTime.Now:yyyyMMdd}.txt");
                
                StringBuilder sb = new StringBuilder();
                // Each block starts with a bracketed timestamp and code line. It continues with
                // the optional SAPCode and line name, the details, the source location and the
                // exception data, and ends with 50 dashes that separate it from the next block.
                sb.AppendLine($"[{error.Timestamp:yyyy-MM-dd HH:mm:ss}] [{error.Code}] {error.Message}");
                
                if (!string.IsNullOrEmpty(error.SAPCode))
                    sb.AppendLine($"SAP Code: {error.SAPCode}");
                    
                if (!string.IsNullOrEmpty(error.LineName))
                    sb.AppendLine($"Line Name: {error.LineName}");
                
                sb.AppendLine($"Details: {error.Details}");
                
                // Add source code location
                if (!string.IsNullOrEmpty(error.SourceMethod))
                    sb.AppendLine($"Method: {error.SourceMethod}");
                    
                // The source line is written only when a file name is known and the line number is
                // positive.
                if (!string.IsNullOrEmpty(error.SourceFile) && error.SourceLineNumber > 0)
                    sb.AppendLine($"Source: {Path.GetFileName(error.SourceFile)}:{error.SourceLineNumber}");
                
                if (error.Exception != null)
                {
                    sb.AppendLine($"Exception: {error.Exception.Message}");
                    
                    // IndexOutOfRangeException gets the filtered trace with source lines; any
                    // other exception gets its full StackTrace text.
                    if (error.Exception is IndexOutOfRangeException)
                    {
                        sb.AppendLine("Detailed Stack Trace:");
                        sb.AppendLine(GetDetailedStackTrace(error.Exception));
                    }
                    else
                    {
                        sb.AppendLine($"StackTrace: {error.Exception.StackTrace}");
                    }
                }
                
                sb.AppendLine(new string('-', 50));
                
                // AppendAllText creates the file if needed and adds to its end, so every entry
                // from the same day collects in one file.
                File.AppendAllText(filename, sb.ToString());
            }
            catch
            {
                // Silent catch for logging errors - don't crash the app if logging fails
            }
        }
        
        /// <summary>
        /// Shows every logged error in a modal WPF window with a table, a details box, and Close
        /// and Export buttons. Does nothing when the list is empty. Any failure while building or
        /// showing the window is reported in a message box.
        /// </summary>
        public static void ShowErrorDialog(Autodesk.Revit.DB.Document doc)
        {
            if (errors.Count == 0)
                return;
                
            try
            {
                Window errorWindow = new Window
                {
                    Title = "VELVEREN Busbar Import Errors",
                    Width = 1000,
                    Height = 600,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                };
                
                // Row 0 takes all remaining height for the list and details box; row 1 sizes
                // itself to the button bar.
                Grid mainGrid = new Grid();
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                
                ListView errorList = new ListView();
                errorList.Margin = new Thickness(10);
                
                // Set up grid columns
                GridView gridView = new GridView();
                // Columns bind by property name on ErrorInfo. The "Location" column shows only
                // SourceMethod, not the file and line.
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = "Time",
                    DisplayMemberBinding = new Binding("Timestamp") { StringFormat = "HH:mm:ss" },
                    Width = 80
                });
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = "Code",
                    DisplayMemberBinding = new Binding("Code"),
                    Width = 130
                });
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = "Line Name",
                    DisplayMemberBinding = new Binding("LineName"),
                    Width = 120
                });
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = "SAP Code",
                    DisplayMemberBinding = new Binding("SAPCode"),
                    Width = 80
                });
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = "Location",
                    DisplayMemberBinding = new Binding("SourceMethod"),
                    Width = 150
                });
                gridView.Columns.Add(new GridViewColumn
                {
                    Header = "Message",
                    DisplayMemberBinding = new Binding("Message"),
                    Width = 380
                });
                
                errorList.View = gridView;
                
                // Add data to grid
                foreach (var error in errors)
                {
                    // Items are copied once when the window is built, so errors logged while it is
                    // open do not appear in it.
                    errorList.Items.Add(error);
                }
                
                // Add mouse hover tooltips for row items
                errorList.MouseMove += (sender, e) =>
                {
                    // Runs on every mouse move. It hit-tests the pointer position, climbs from the
                    // hit element to its row, and rebuilds that row's tooltip from the full error
                    // text plus a stack trace.
                    Point point = e.GetPosition(errorList);
                    HitTestResult result = VisualTreeHelper.HitTest(errorList, point);
                    
                    if (result?.VisualHit != null)
                    {
                        // The hit element is usually a text element deep inside a cell, so the
                        // search climbs the visual tree until it reaches the row.
                        ListViewItem listViewItem = FindAncestor<ListViewItem>(result.VisualHit);
                        if (listViewItem != null)
                        {
                            var errorItem = listViewItem.Content as ErrorInfo;
                            if (errorItem != null)
                            {
                                // Build detailed tooltip
                                string tooltip = errorItem.ToString();
                                
                                if (errorItem.Exception != null)
                                {
                                    tooltip += "\n\nStack Trace:";
                                    if (errorItem.Exception is IndexOutOfRangeException)
                                    {
                                        tooltip += "\n" + GetDetailedStackTrace(errorItem.Exception);
                                    }
                                    else
                                    {
                                        tooltip += "\n" + errorItem.Exception.StackTrace;
                                    }
                                }
                                
                                listViewItem.ToolTip = tooltip;
                            }
                        }
                    }
                };
                
                // Add a selection handler for detailed view
                TextBox detailsTextBox = new TextBox
                {
                    IsReadOnly = true,
                    AcceptsReturn = true,
                    TextWrapping = TextWrapping.Wrap,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    Height = 200,
                    FontFamily = new FontFamily("Consolas"),
                    Visibility = Visibility.Collapsed
                };
                
                // Selecting a row fills the details box with the same text the tooltip uses and
                // shows the box. Clearing the selection collapses the box again and gives the list
                // its space back.
                errorList.SelectionChanged += (sender, e) =>
                {
                    ErrorInfo selectedError = errorList.SelectedItem as ErrorInfo;
                    if (selectedError != null)
                    {
                        detailsTextBox.Text = selectedError.ToString();
                        
                        if (selectedError.Exception != null)
                        {
                            detailsTextBox.Text += "\n\nStack Trace:";
                            if (selectedError.Exception is IndexOutOfRangeException)
                            {
                                detailsTextBox.Text += "\n" + GetDetailedStackTrace(selectedError.Exception);
                            }
                            else
                            {
                                detailsTextBox.Text += "\n" + selectedError.Exception.StackTrace;
                            }
                        }
                        
                        detailsTextBox.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        detailsTextBox.Visibility = Visibility.Collapsed;
                    }
                };
                
                // Layout with error list and details panel
                DockPanel detailsGrid = new DockPanel();
                // The details box is docked at the bottom and added first. The list is added last,
                // and a DockPanel stretches its last child by default, so the list fills the
                // remaining space.
                DockPanel.SetDock(detailsTextBox, Dock.Bottom);
                detailsGrid.Children.Add(detailsTextBox);
                detailsGrid.Children.Add(errorList);
                
                Grid.SetRow(detailsGrid, 0);
                mainGrid.Children.Add(detailsGrid);
                
                // Buttons
                StackPanel buttonPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(10)
                };
                
                Button closeButton = new Button
                {
                    Content = "Close",
                    Padding = new Thickness(10, 5, 10, 5),
                    Margin = new Thickness(5)
                };
                // Closes only the window; the logged errors stay in the list.
                closeButton.Click += (sender, e) => errorWindow.Close();
                buttonPanel.Children.Add(closeButton);
                
                Button saveButton = new Button
                {
                    Content = "Export Errors",
                    Padding = new Thickness(10, 5, 10, 5),
                    Margin = new Thickness(5)
                };
                saveButton.Click += (sender, e) =>
                {
                    // Exports from the shared list, not from the rows shown, so it includes
                    // anything logged after the window opened.
                    ExportErrors();
                };
                buttonPanel.Children.Add(saveButton);
                
                Grid.SetRow(buttonPanel, 1);
                mainGrid.Children.Add(buttonPanel);
                
                errorWindow.Content = mainGrid;
                // ShowDialog blocks the caller until the window is closed.
                errorWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error displaying error dialog: {ex.Message}", 
                    "Error Logger", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        
        // Helper method to find visual ancestor
        private static T FindAncestor<T>(DependencyObject current) where T : DependencyObject
        {
            // Checks the starting element itself first, then each visual parent in turn, and
            // returns null when the root is reached without a match.
            do
            {
                if (current is T)
                    return (T)current;
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }
        
        /// <summary>
        /// Writes all errors as a CSV file on the desktop, named with the current date and time
        /// down to the second. It then writes an HTML report beside that file and reports success
        /// or failure in a message box.
        /// </summary>
        private static void ExportErrors()
        {
            try
            {
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                string fileName = $"VELVEREN_Busbar_Errors_{DateTime.Now:yyyyMMdd_HHmmss}.csv";
                string filePath = Path.Combine(desktopPath, fileName);
                
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    // Write header
                    writer.WriteLine("Timestamp,Code,LineName,SAPCode,SourceMethod,SourceFile,LineNumber,Message,Details,Exception");
                    
                    // Write data
                    foreach (var error in errors)
                    {
                        // Empty values get the same defaults LogElementError uses, so entries from
                        // LogError, which stores empty strings, show "0" and "N/A" here.
                        string sapCode = string.IsNullOrEmpty(error.SAPCode) ? "0" : error.SAPCode;
                        string lineName = string.IsNullOrEmpty(error.LineName) ? "N/A" : error.LineName;
                        
                        // Every field is wrapped in double quotes and inner quotes are doubled, so
                        // commas and newlines inside Message or Details stay within one field.
                        // Null text becomes an empty quoted field.
                        writer.WriteLine(
                            $"\"{error.Timestamp:yyyy-MM-dd HH:mm:ss}\"," +
                            $"\"{error.Code}\"," +
                            $"\"{lineName.Replace("\"", "\"\"")}\"," +
                            $"\"{sapCode.Replace("\"", "\"\"")}\"," +
                            $"\"{error.SourceMethod?.Replace("\"", "\"\"")}\"," +
                            $"\"{Path.GetFileName(error.SourceFile)?.Replace("\"", "\"\"")}\"," +
                            $"\"{error.SourceLineNumber}\"," +
                            $"\"{error.Message?.Replace("\"", "\"\"")}\"," +
                            $"\"{error.Details?.Replace("\"", "\"\"")}\"," +
                            $"\"{error.Exception?.Message?.Replace("\"", "\"\"")}\""
                        );
                    }
                }
                
                // Also create an HTML report with more details
                string htmlPath = filePath.Replace(".csv", ".html");
                // The HTML path comes from the CSV path by replacing ".csv" with ".html". If
                // writing the HTML fails, that method shows its own error box, and the success box
                // below still appears.
                ExportDetailedHtmlReport(htmlPath);
                
                MessageBox.Show($"Errors exported to:\n{filePath}\n\nDetailed HTML report also created.", 
                    "Error Export", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error exporting errors: {ex.Message}", 
                    "Error Logger", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        
        /// <summary>
        /// Builds a self-contained HTML page with inline styles: a summary table, a table with one
        /// row per error, and a detailed block for each error. The page is written in a single call
        /// that replaces any existing file at that path.
        /// </summary>
        private static void ExportDetailedHtmlReport(string filePath)
        {
            try
            {
                StringBuilder html = new StringBuilder();
                
                // HTML header
                html.AppendLine("<!DOCTYPE html>");
                html.AppendLine("<html lang=\"en\">");
                html.AppendLine("<head>");
                html.AppendLine("  <meta charset=\"UTF-8\">");
                html.AppendLine("  <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">");
                html.AppendLine("  <title>VELVEREN Busbar Error Report</title>");
                html.AppendLine("  <style>");
                html.AppendLine("    body { font-family: Arial, sans-serif; margin: 20px; }");
                html.AppendLine("    h1 { color: #333; }");
                html.AppendLine("    .error-table { width: 100%; border-collapse: collapse; margin-bottom: 20px; }");
                html.AppendLine("    .error-table th, .error-table td { border: 1px solid #ddd; padding: 8px; text-align: left; }");
                html.AppendLine("    .error-table th { background-color: #f2f2f2; }");
                html.AppendLine("    .error-table tr:nth-child(even) { background-color: #f9f9f9; }");
                html.AppendLine("    .error-table tr:hover { background-color: #f1f1f1; }");
                html.AppendLine("    .error-details { background-color: #f8f8f8; padding: 10px; border-left: 3px solid #ccc; margin-bottom: 20px; }");
                html.AppendLine("    .error-message { color: #d9534f; font-weight: bold; }");
                html.AppendLine("    .error-location { color: #5bc0de; }");
                html.AppendLine("    .error-stack { font-family: 'Courier New', monospace; white-space: pre-wrap; background-color: #f5f5f5; padding: 10px; border: 1px solid #ddd; }");
                html.AppendLine("    .error-code-block { color: #333; }");
                html.AppendLine("    .summary { margin-bottom: 20px; }");
                html.AppendLine("    .summary table { width: 300px; border-collapse: collapse; }");
                html.AppendLine("    .summary th, .summary td { border: 1px solid #ddd; padding: 8px; }");
                html.AppendLine("    .summary th { background-color: #f2f2f2; }");
                html.AppendLine("  </style>");
                html.AppendLine("</head>");
                html.AppendLine("<body>");
                
                html.AppendLine($"  <h1>VELVEREN Busbar Error Report - {DateTime.Now:yyyy-MM-dd HH:mm:ss}</h1>");
                
                // Summary section
                html.AppendLine("  <div class=\"summary\">");
                html.AppendLine("    <h2>Error Summary</h2>");
                html.AppendLine("    <table>");
                // Shows the total count, then the three most frequent codes. OrderByDescending
                // keeps ties in first-seen order, so codes A×5, B×2, C×2 and D×1 list as "A: 5",
                // "B: 2", "C: 2".
                html.AppendLine($"      <tr><th>Total Errors</th><td>{errors.Count}</td></tr>");
                
                var errorTypes = errors.GroupBy(e => e.Code)
                    .Select(g => new { Code = g.Key, Count = g.Count() })
                    .OrderByDescending(x => x.Count);
                
                html.AppendLine($"      <tr><th>Top Error Types</th><td>{string.Join("<br>", errorTypes.Take(3).Select(x => $"{x.Code}: {x.Count}"))}</td></tr>");
                
                var lineErrors = errors.Where(e => !string.IsNullOrEmpty(e.LineName))
                    .GroupBy(e => e.LineName)
                    .Select(g => new { LineName = g.Key, Count = g.Count() })
                    .OrderByDescending(x => x.Count)
                    .Take(3);
                    
                // The line-name row is left out when no error has a line name. The locations row
                // below is always written, even when its cell is empty.
                if (lineErrors.Any())
                {
                    html.AppendLine($"      <tr><th>Top Lines with Errors</th><td>{string.Join("<br>", lineErrors.Select(x => $"{x.LineName}: {x.Count}"))}</td></tr>");
                }
                
                var methodErrors = errors.Where(e => !string.IsNullOrEmpty(e.SourceMethod))
                    .GroupBy(e => e.SourceMethod)
                    .Select(g => new { Method = g.Key, Count = g.Count() })
                    .OrderByDescending(x => x.Count)
                    .Take(3);
                    
                html.AppendLine($"      <tr><th>Top Error Locations</th><td>{string.Join("<br>", methodErrors.Select(x => $"{x.Method}: {x.Count}"))}</td></tr>");
                
                html.AppendLine("    </table>");
                html.AppendLine("  </div>");
                
                // Error table
                html.AppendLine("  <h2>Error List</h2>");
                html.AppendLine("  <table class=\"error-table\">");
                html.AppendLine("    <tr>");
                html.AppendLine("      <th>Time</th>");
                html.AppendLine("      <th>Code</th>");
                html.AppendLine("      <th>Line Name</th>");
                html.AppendLine("      <th>SAP Code</th>");
                html.AppendLine("      <th>Location</th>");
                html.AppendLine("      <th>Message</th>");
                html.AppendLine("    </tr>");
                
                foreach (var error in errors)
                {
                    html.AppendLine("    <tr>");
                    html.AppendLine($"      <td>{error.Timestamp:HH:mm:ss}</td>");
                    html.AppendLine($"      <td>{error.Code}</td>");
                    // Text from the errors is HTML-encoded, so characters such as < or & show as
                    // text instead of being read as markup.
                    html.AppendLine($"      <td>{System.Web.HttpUtility.HtmlEncode(error.LineName)}</td>");
                    html.AppendLine($"      <td>{System.Web.HttpUtility.HtmlEncode(error.SAPCode)}</td>");
                    
                    // Joins the method with file:line, for example "Load (Importer.cs:42)". The
                    // file part is added only when a file name is known and the line number is
                    // positive.
                    string location = error.SourceMethod;
                    if (!string.IsNullOrEmpty(error.SourceFile) && error.SourceLineNumber > 0)
                    {
                        location += $" ({Path.GetFileName(error.SourceFile)}:{error.SourceLineNumber})";
                    }
                    
                    html.AppendLine($"      <td>{System.Web.HttpUtility.HtmlEncode(location)}</td>");
                    html.AppendLine($"      <td>{System.Web.HttpUtility.HtmlEncode(error.Message)}</td>");
                    html.AppendLine("    </tr>");
                }
                
                html.AppendLine("  </table>");
                
                // Detailed sections for each error
                html.AppendLine("  <h2>Detailed Error Information</h2>");
                
                foreach (var error in errors)
                {
                    html.AppendLine($"  <div class=\"error-details\">");
                    html.AppendLine($"    <h3 class=\"error-message\">[{error.Code}] {System.Web.HttpUtility.HtmlEncode(error.Message)}</h3>");
                    html.AppendLine($"    <p>");
                    
                    if (!string.IsNullOrEmpty(error.SAPCode))
                        html.AppendLine($"      <strong>SAP Code:</strong> {System.Web.HttpUtility.HtmlEncode(error.SAPCode)}<br>");
                        
                    if (!string.IsNullOrEmpty(error.LineName))
                        html.AppendLine($"      <strong>Line Name:</strong> {System.Web.HttpUtility.HtmlEncode(error.LineName)}<br>");
                        
                    // Newlines become <br> only after encoding, so the inserted tags are not
                    // escaped and multi-line details keep their line breaks.
                    if (!string.IsNullOrEmpty(error.Details))
                        html.AppendLine($"      <strong>Details:</strong> {System.Web.HttpUtility.HtmlEncode(error.Details).Replace("\n", "<br>")}<br>");
                    
                    html.AppendLine($"      <strong>Time:</strong> {error.Timestamp:yyyy-MM-dd HH:mm:ss}<br>");
                    
                    if (!string.IsNullOrEmpty(error.SourceMethod))
                    {
                        html.AppendLine($"      <span class=\"error-location\"><strong>Method:</strong> {System.Web.HttpUtility.HtmlEncode(error.SourceMethod)}</span><br>");
                    }
                    
                    if (!string.IsNullOrEmpty(error.SourceFile) && error.SourceLineNumber > 0)
                    {
                        html.AppendLine($"      <span class=\"error-location\"><strong>File:</strong> {System.Web.HttpUtility.HtmlEncode(Path.GetFileName(error.SourceFile))}:{error.SourceLineNumber}</span><br>");
                    }
                    
                    html.AppendLine("    </p>");
                    
                    // Names the exception type and message, then adds the filtered trace for
                    // IndexOutOfRangeException and the full StackTrace for any other type, the
                    // same choice the log file and dialog make.
                    if (error.Exception != null)
                    {
                        html.AppendLine("    <div class=\"error-stack\">");
                        html.AppendLine($"      <strong>Exception:</strong> {System.Web.HttpUtility.HtmlEncode(error.Exception.GetType().Name)}: {System.Web.HttpUtility.HtmlEncode(error.Exception.Message)}<br><br>");
                        
                        if (error.Exception is IndexOutOfRangeException)
                        {
                            html.AppendLine("      <strong>Detailed Stack Trace:</strong><br>");
                            html.AppendLine($"      <div class=\"error-code-block\">{System.Web.HttpUtility.HtmlEncode(GetDetailedStackTrace(error.Exception)).Replace("\n", "<br>")}</div>");
                        }
                        else
                        {
                            html.AppendLine("      <strong>Stack Trace:</strong><br>");
                            html.AppendLine($"      <div class=\"error-code-block\">{System.Web.HttpUtility.HtmlEncode(error.Exception.StackTrace).Replace("\n", "<br>")}</div>");
                        }
                        
                        html.AppendLine("    </div>");
                    }
                    
                    html.AppendLine("  </div>");
                }
                
                html.AppendLine("</body>");
                html.AppendLine("</html>");
                
                File.WriteAllText(filePath, html.ToString());
            }
            catch (Exception ex)
            {
                // A failure here shows only this box; ExportErrors carries on, and the CSV file it
                // already wrote is kept.
                MessageBox.Show($"Error creating HTML report: {ex.Message}", 
                    "Error Logger", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
