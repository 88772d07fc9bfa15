/*
 * Builds a Revit TaskDialog from a title, main text, a list of standard buttons and an icon stored
 * at construction, and also declares a class holding one static unsigned id property.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.Commands
{
    public class CustomTaskDialog
    {
        private string _title;
        private string _mainContent;
        private IList<TaskDialogCommonButtons> _taskDialogButtonTypes;
        private TaskDialogIcon _taskDialogIcon;
        public CustomTaskDialog(string title, string mainContent, IList<TaskDialogCommonButtons> taskDialogButtonType, TaskDialogIcon taskDialogIcon)
        {
            _title = title;
            _mainContent = mainContent;
            _taskDialogButtonTypes = taskDialogButtonType;
            _taskDialogIcon = taskDialogIcon;
        }
        public TaskDialog CreateTaskDialog()
        {
            TaskDialog taskDialog = new TaskDialog(_title) { MainContent = _mainContent };
            // The button list is folded into one flags value by OR-ing each entry onto a zero
            // seed. For example, [Ok, Cancel] gives Ok | Cancel, and an empty list yields zero, so
            // the dialog gets no common buttons.
            TaskDialogCommonButtons commonTaskDialogAccreditedButtons = _taskDialogButtonTypes.Aggregate((TaskDialogCommonButtons)0, (current, next) => current | next);
            taskDialog.CommonButtons = commonTaskDialogAccreditedButtons;
            taskDialog.MainIcon = _taskDialogIcon;
            return taskDialog;
        }
    }

    class DrawController
    {
        public static uint drawId { get; set; }
    }
}
