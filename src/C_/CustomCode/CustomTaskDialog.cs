/*
 * Holds a title, main text, a list of common buttons and an icon, and builds a Revit TaskDialog
 * from them when asked; the dialog is returned, not shown.
 */
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    public class CustomTaskDialog
    {
        string _title;
        string _mainContent;
        IList<TaskDialogCommonButtons> _taskDialogButtonTypes;
        TaskDialogIcon _taskDialogIcon;

        public CustomTaskDialog(string title, string mainContent, IList<TaskDialogCommonButtons> taskDialogButtonType, TaskDialogIcon taskDialogIcon)
        {
            this._title = title;
            this._mainContent = mainContent;
            this._taskDialogButtonTypes = taskDialogButtonType;
            this._taskDialogIcon = taskDialogIcon;
        }
        public TaskDialog CreateTaskDialog()
        {
            TaskDialog taskDialog = new TaskDialog(_title);
            taskDialog.MainContent = _mainContent;
            // The button flags are ORed together starting from None, so an empty list gives no
            // common buttons and a repeated flag has no extra effect; for example Yes and No give
            // Yes|No.
            TaskDialogCommonButtons taskDialogCommonButtons = _taskDialogButtonTypes.Aggregate(TaskDialogCommonButtons.None, (current, next) => current | next);
            taskDialog.CommonButtons = taskDialogCommonButtons;
            taskDialog.MainIcon = _taskDialogIcon;
            return taskDialog;
        }
    }
}
