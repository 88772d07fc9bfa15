// Part of the Revit stand-in: TaskDialog, printed on the console; a choice, when offered, is read from it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.UI
{
    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconShield, TaskDialogIconInformation, TaskDialogIconError, TaskDialogIconWarning }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public class TaskDialog : IDisposable
    {
        private readonly SortedDictionary<TaskDialogCommandLinkId, (string Instruction, string Supporting)> links =
            new SortedDictionary<TaskDialogCommandLinkId, (string, string)>();

        public TaskDialog(string title) { Title = title; }

        public string Title { get; set; }
        public bool TitleAutoPrefix { get; set; } = true;
        public string Id { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public string FooterText { get; set; }
        public string VerificationText { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }
        public bool AllowCancellation { get; set; } = true;
        public bool EnableMarqueeProgressBar { get; set; }
        private bool verificationChecked;

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => AddCommandLink(id, mainContent, null);

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent)
        {
            links[id] = (mainContent, supportingContent);
        }

        public bool WasVerificationChecked() => verificationChecked;

        public static TaskDialogResult Show(string title, string mainInstruction)
            => new TaskDialog(title) { MainInstruction = mainInstruction }.Show();

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
            => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton)
            => new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons, DefaultButton = defaultButton }.Show();

        /// <summary>
        /// Prints the dialog. When it offers command links or common buttons other than a single Ok/Close, prints the
        /// choices as "  [n] Name: text" and reads one line: the number, the name (Yes, No, Ok, Cancel, Retry, Close,
        /// CommandLink1..4, case-insensitive) or the command link's text (main text alone, or as printed). An empty line or end of input closes the
        /// dialog: the result is DefaultButton when set, else Cancel (Close when there is no Cancel choice).
        /// </summary>
        public TaskDialogResult Show()
        {
            Console.Out.WriteLine("[TaskDialog] " + (Title ?? ""));
            Write("  ", MainInstruction);
            Write("  ", MainContent);
            Write("  ", ExpandedContent);
            Write("  -- ", FooterText);

            var choices = new List<(TaskDialogResult Result, string Text, string Label)>();
            foreach (var link in links)
                choices.Add(((TaskDialogResult)link.Key,
                    link.Value.Instruction + (string.IsNullOrEmpty(link.Value.Supporting) ? "" : " (" + link.Value.Supporting + ")"), link.Value.Instruction));
            foreach (TaskDialogCommonButtons b in new[] { TaskDialogCommonButtons.Ok, TaskDialogCommonButtons.Yes, TaskDialogCommonButtons.No,
                                                         TaskDialogCommonButtons.Retry, TaskDialogCommonButtons.Cancel, TaskDialogCommonButtons.Close })
                if ((CommonButtons & b) != 0)
                    choices.Add(((TaskDialogResult)Enum.Parse(typeof(TaskDialogResult), b.ToString()), b.ToString(), b.ToString()));

            if (links.Count == 0 && choices.Count <= 1)
            {
                TaskDialogResult only = choices.Count == 1 ? choices[0].Result : TaskDialogResult.Close;
                Console.Out.WriteLine("  [" + only + "]");
                Console.Out.Flush();
                return only;
            }

            TaskDialogResult onClose = DefaultButton != TaskDialogResult.None ? DefaultButton
                : choices.Any(c => c.Result == TaskDialogResult.Cancel) || AllowCancellation ? TaskDialogResult.Cancel : TaskDialogResult.Close;
            for (int i = 0; i < choices.Count; i++)
                Console.Out.WriteLine("  [" + (i + 1) + "] " + choices[i].Result + ": " + choices[i].Text);
            while (true)
            {
                string answer = UiConsole.Ask("Choose [number or name; empty line = " + onClose + "]");
                if (answer == null) return onClose;
                if (int.TryParse(answer, out int n) && n >= 1 && n <= choices.Count) return choices[n - 1].Result;
                foreach (var c in choices)
                    if (string.Equals(c.Result.ToString(), answer, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(c.Text, answer, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(c.Label, answer, StringComparison.OrdinalIgnoreCase))
                        return c.Result;
                Console.Out.WriteLine("[Revit] Not a choice: " + answer);
            }
        }

        public void Dispose() { }

        private static void Write(string prefix, string text)
        {
            if (!string.IsNullOrEmpty(text))
                foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
                    Console.Out.WriteLine(prefix + line);
        }
    }
}
