//Split
using Busbar_2019_2020_2021.UserForms;
using Busbar_2019_2020_2021.UserForms.Controls;
using Busbar_2019_2020_2021.App;
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;

using Busbar_2019_2020_2021.EasyBusbarEntegration;
using Busbar_2019_2020_2021.Family_Instance_Editor.FamilyFuncs;
using Busbar_2019_2020_2021.Family_Instance_Editor;
using static Busbar_2019_2020_2021.Commands.LineProps;
using Busbar_2019_2020_2021.Commands.Logging;

namespace Busbar_2019_2020_2021.Commands.App.UI;

/// <summary>
/// This class is to run the Join of bus beams in plugin. Its values will be filled by BusbarJoinManager.
/// </summary>
[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
public class Join : IExternalCommand
{
    /// <summary>
    /// Created once per command instance and used only to log the click after a join.
    /// </summary>
    UsageCalculater click_calculator = new();

    private UIApplication uiapp;
    private UIDocument uidoc;
    private Document doc;

    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        uiapp = commandData.Application;
        uidoc = uiapp.ActiveUIDocument;
        doc = uidoc.Document;

        // The join and its usage log run only for project documents. The result is Succeeded
        // either way.
        if(Helper.DocumentIsRevitProject(commandData) == true)
        {
            BusbarJoinManager busbarJoinManager = new BusbarJoinManager(doc, uidoc);
            busbarJoinManager.Join();

            // Logged only after Join returns. Line breaks in the button caption become spaces so
            // the logged name stays on one line.
            click_calculator.ClickLog_R2(Busbar_2019_2020_2021.App.user_Informations.Email,
            InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "),
            ProductStandarts.Main_Group,
            ActiveProject.Id,
            PlugIn_Info.Panel_Name);
        }

        return Result.Succeeded;
    }
}


/// <summary>
/// This class is to run the Split of bus beams in plugin. Its values will be filled by BusbarSplitManager.
/// </summary>
[Transaction(TransactionMode.Manual)]
[Regeneration(RegenerationOption.Manual)]
public class Split : IExternalCommand
{
    private UIApplication uiapp;
    private UIDocument uidoc;
    private Document doc;

    /// <summary>
    /// This variable is used in the running the started method.
    /// </summary>
    public static bool SplitUsingNow;

    /// <summary>
    /// Unlike Join, this runs the split without checking for a project document and without logging
    /// the click.
    /// </summary>
    public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
    {
        uiapp = commandData.Application;
        uidoc = uiapp.ActiveUIDocument;
        doc = uidoc.Document;

        BusbarSplitManager busbarSpliter = new BusbarSplitManager(doc, uidoc);
        busbarSpliter.Split();
        
        return Result.Succeeded;
    }
}
