using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;

namespace Busbar_2025.UserForms
{
    /// <summary>Raised when a line configuration is confirmed in the combination form: an edited line takes the new
    /// values (EditMethod), a new configuration becomes the current one, as choosing it in the ribbon's combobox does.</summary>
    public class ExHandlerBusbar : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            if (EditMethod.Selected != null && InterfaceItems.ClickedButtonsName.Equals(Language.Query("Edit")))
            {
                new EditMethod(app.ActiveUIDocument.Document, app.ActiveUIDocument).Edit();
                EditMethod.Selected = null;
                return;
            }

            string[] values = Buttons.CurrentCombination.Split('|');
            if (values.Length < 7)
                return;
            Buttons.MaingGroupName = values[0];
            Buttons.ProductCode = values[1];
            Buttons.ProductMaterial = values[2];
            Buttons.ProductIPRate = values[3];
            Buttons.ProductAmpere = values[4];
            Buttons.ProductConductor = values[5];
            Buttons.ProductLineName = values[6];

            ComboBox comboBox = Buttons.AllButtons.FirstOrDefault(b => b.ComboBox != null)?.ComboBox;
            if (comboBox != null && comboBox.GetItems().Count > 0)
            {
                comboBox.Enabled = true;
                comboBox.Current = comboBox.GetItems().Last();
            }
        }

        public string GetName()
        {
            return "Busbar Line Configuration";
        }
    }

    /// <summary>Raised when an edited line changes its product group: the line is converted to the new group.</summary>
    public class ExHandlerChangeMainproductGroup : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            new BusbarConvertProcesser(app.ActiveUIDocument.Document, app.ActiveUIDocument, EditMethod.Selected).StartConvertProcess();
            EditMethod.Selected = null;
        }

        public string GetName()
        {
            return "Change Main Product Group";
        }
    }

    /// <summary>The line configurations made in this session, listed as previous designs in the combination form.</summary>
    public static class CreatedCombinations
    {
        public static List<List<string>> combinations = new List<List<string>>();
    }
}
