/*
 * Keeps one static, shared record of where the project form was opened from: Build, Active_Project
 * or My_Projects; until assigned it reads Build, the enum's zero value.
 */
using Autodesk.Revit.UI;

using Busbar_2025.Commands;


using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;


namespace Busbar_2025.UserForms
{
    public static class ActiveProjectFormProps
    {
        public static ProjectForm_OpenedFrom projectForm_OpenedFrom;
        public enum ProjectForm_OpenedFrom
        {
            Build, Active_Project, My_Projects,
        }
    }
}
