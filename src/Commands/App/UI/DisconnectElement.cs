/*
 * Revit command that breaks connector links between elements, either for one picked element or for
 * a multi-selection. Execute asks for the mode in a task dialog, then SingleDisconnect or
 * MultiDisconnect picks elements, filters them through Helper.ElementControl and runs
 * DisconnectSingleElement inside a transaction. DisconnectSingleElement gathers the connectors of
 * every neighbour and disconnects each of the element's own connectors from neighbour connectors
 * at the same point. A usage log entry is sent whenever the command runs in a project, whichever
 * mode was chosen and even when the dialog was dismissed.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// Manual transaction mode: the helper methods open and commit their own Transaction objects.
    /// </summary>
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class DisconnectElement : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            
            // Outside a project nothing happens and the command still reports success.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                UIApplication uiapp = commandData.Application;
                UIDocument uidoc = uiapp.ActiveUIDocument;
                Document doc = uidoc.Document;

                TaskDialog taskDialog = new TaskDialog("Disconnect Elements"); // Dialog title
                taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconInformation; // Dialog Icon
                // Replaces the untranslated caption passed to the constructor with the localized
                // one.
                taskDialog.Title = Language.Query("Disconnect Elements");
                taskDialog.AllowCancellation = true;
                taskDialog.MainInstruction = Language.Query("Please choose disconnect mode.");
                taskDialog.FooterText = Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc.");
               
                // Add options to the dialog
                taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Language.Query("Single Disconnect"), Language.Query("Disconnect a single element from its neighbors."));
                taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.Query("Multi Disconnect"), Language.Query("Select multiple elements and disconnect them all."));

                // Show the dialog and get the user's choice
                TaskDialogResult result = taskDialog.Show();

                // Handle user's selection
                if (result == TaskDialogResult.CommandLink1)
                {
                    // Perform Single Disconnect
                    SingleDisconnect(doc , uidoc);
                    
                }
                else if (result == TaskDialogResult.CommandLink2)
                {
                    // Perform Multi Disconnect
                    MultiDisconnect(doc , uidoc);
                }

                // Usage log
                UsageCalculater calculater = new UsageCalculater();
                // Logged after the chosen mode has finished, including when the dialog was
                // cancelled and neither branch ran; ClickedButtonsName has its line breaks
                // flattened to spaces.
                calculater.ClickLog_R2
                (
                    Busbar_2019_2020_2021.App.user_Informations.Email,
                    InterfaceItems.ClickedButtonsName.Replace(System.Environment.NewLine, " "),
                    ProductStandarts.Main_Group,
                    ActiveProject.Id,
                    PlugIn_Info.Panel_Name
                );
            }
            // Succeeded is returned in every path, so a cancelled pick or a failed disconnect is
            // not reported to Revit as a failure.
            return Result.Succeeded;
        }
        private void SingleDisconnect(Document doc, UIDocument uidoc)
        {
            // The transaction is opened before picking; if the pick is cancelled the exception is
            // swallowed and the empty transaction is still committed.
            Transaction transaction = new Transaction(doc, "Disconnect Element");
            transaction.Start();
            try
            {
                Element element = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                // Only elements that pass Helper.ElementControl are touched; others produce an
                // information dialog and no change.
                if (Helper.ElementControl(element))
                    {
                        DisconnectSingleElement(element);
                    }
                else
                    {
                        LineProps.TaskDialog(
                        TaskDialogIcon.TaskDialogIconInformation,
                        Language.Query("Information")
                        , Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                    }
            }
            catch (System.Exception)
            {

            }


            transaction.Commit();

        }
        /// <summary>
        /// Unlike the single mode, the selection happens before any transaction exists, so
        /// cancelling returns without opening one.
        /// </summary>
        private void MultiDisconnect(Document doc, UIDocument uidoc)
        {
            // Inform the user to select elements and finish
            LineProps.TaskDialog(
            TaskDialogIcon.TaskDialogIconInformation,
            Language.Query("Information"),
            Language.Query("Select elements to disconnect. Click Finish when done."),
            Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

            // Pick multiple elements
            IList<Reference> references = null;
            try
            {
                references = uidoc.Selection.PickObjects(
                    ObjectType.Element,
                    Language.Query("Select elements to disconnect. Click Finish when done."));
            }
            catch
            {
                // PickObjects throws when the user cancels; that case and any other pick failure
                // simply end the method.
                return; // User may have canceled the selection
            }

            // If no elements are selected, exit
            if (references == null || references.Count == 0)
                return;

            // Start a transaction for multi-disconnect
            Transaction transaction = new Transaction(doc, "Multi Disconnect");
            transaction.Start();

            // Loop through the selected elements and disconnect them
            foreach (Reference reference in references)
            {
                // Each element has its own try, so a failing element is skipped while the rest are
                // still disconnected and committed together.
                try
                {
                    Element element = doc.GetElement(reference);
                    if (element != null && Helper.ElementControl(element))
                    {
                        DisconnectSingleElement(element);
                    }
                }
                catch (System.Exception)
                {
                    // Continue processing other elements
                }
            }

            // Commit the transaction
            transaction.Commit();
        }
        /// <summary>
        /// Compares every connector of the element with every connector of every connected element.
        /// For example, two own connectors and three neighbours with two connectors each give 2 × 6
        /// = 12 comparisons.
        /// </summary>
        private void DisconnectSingleElement(Element ele)
        {
            List<Element> connectedElement = LineProps.ConnectedElements(ele);
            List<Connector> conSelected = LineProps.ElementConnectors(ele);
            List<Connector> connectedConnectors = new List<Connector>();

            // Flattens all neighbour connectors into one list; which neighbour a connector came
            // from is not kept.
            for (int i = 0; i < connectedElement.Count(); i++)
            {
                List<Connector> newConectors = LineProps.ElementConnectors(connectedElement[i]);
                foreach (Connector tempCon2 in newConectors)
                {
                    connectedConnectors.Add(tempCon2);
                }
            }
            for (int j = 0; j < conSelected.Count(); j++)
            {
                for (int k = 0; k < connectedConnectors.Count(); k++)
                {
                    try
                    {
                        // Two connectors count as joined when their origins give the same string
                        // after LineProps.ModifyPoint, so matching depends on that method's output
                        // rather than on a distance tolerance.
                        if (LineProps.ModifyPoint(conSelected[j].Origin).ToString().Equals(LineProps.ModifyPoint(connectedConnectors[k].Origin).ToString()))
                        {
                            // Any exception from the comparison or from DisconnectFrom is ignored
                            // and the next pair is tried.
                            conSelected[j].DisconnectFrom(connectedConnectors[k]);
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }
    }
}
