using Autodesk.Revit.UI;

using Busbar_2019_2020_2021.Commands;
using Busbar_2019_2020_2021.UserForms.Controllers;


using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

using Busbar_2019_2020_2021.UserForms.Controls;
using Busbar_2019_2020_2021.EasyBusbarEntegration.AI;

namespace Busbar_2019_2020_2021.UserForms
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
