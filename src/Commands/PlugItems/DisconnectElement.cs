/*
 * A Revit command that asks whether to disconnect one picked element or several, then breaks the
 * connector links between each chosen element and its neighbours. Execute shows a task dialog and
 * sends the chosen command link to SingleDisconnect or MultiDisconnect. Each of these opens its
 * own transaction, keeps only elements that pass Helper.ElementControl, and hands each one to
 * DisconnectSingleElement. That method pairs connectors whose origins give equal strings after
 * LineProps.ModifyPoint and disconnects each matching pair. Execute returns Succeeded on every
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wall = Autodesk.Revit.DB.Wall;
using ElectricalSystem = Autodesk.Revit.DB.Electrical.ElectricalSystem;
using Floor = Autodesk.Revit.DB.Floor;
using MEPSystem = Autodesk.Revit.DB.MEPSystem;
using Element = Autodesk.Revit.DB.Element;
using Autodesk.Revit.UI.Selection;

namespace Busbar_2025.Commands.App.UI
{
    /// <summary>
    /// Manual transaction mode means the command must start and commit its own transactions, which
    /// both disconnect paths do.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]

    public class DisconnectElement : Autodesk.Revit.UI.IExternalCommand
    {
        public Autodesk.Revit.UI.Result Execute(Autodesk.Revit.UI.ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {
            // When this check fails, no dialog is shown, nothing is logged, and the command still
            // reports success.
            if (Helper.DocumentIsRevitProject(commandData))
            {
                Autodesk.Revit.UI.UIDocument uidoc = commandData.Application.ActiveUIDocument;
                Autodesk.Revit.DB.Document doc = uidoc.Document;

                Autodesk.Revit.UI.TaskDialog disconnectDialog = new Autodesk.Revit.UI.TaskDialog("Disconnect Elements")
                {
                    MainIcon = Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation,
                    Title = Language.Query("Disconnect Elements"),
                    AllowCancellation = true,
                    MainInstruction = Language.Query("Please choose disconnect mode."),
                    FooterText = Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."),
                };

                disconnectDialog.AddCommandLink(Autodesk.Revit.UI.TaskDialogCommandLinkId.CommandLink1, Language.Query("Single Disconnect"), Language.Query("Disconnect a single element from its neighbors."));
                disconnectDialog.AddCommandLink(Autodesk.Revit.UI.TaskDialogCommandLinkId.CommandLink2, Language.Query("Multi Disconnect"), Language.Query("Select multiple elements and disconnect them all."));

                // Closing or cancelling the dialog gives a result that matches neither link, so no
                // element changes, but the usage log below still runs.
                Autodesk.Revit.UI.TaskDialogResult res = disconnectDialog.Show();

                if (res == Autodesk.Revit.UI.TaskDialogResult.CommandLink1)
                {
                    SingleDisconnect(doc, uidoc);
                }
                else if (res == Autodesk.Revit.UI.TaskDialogResult.CommandLink2)
                {
                    MultiDisconnect(doc, uidoc);
                }

                // Logging runs after either branch and also after a cancelled dialog.
                UsageCalculater uc = new UsageCalculater();
                uc.ClickLog_R2(Busbar_2025.App.user_Informations.Email, InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), ProductStandarts.Main_Group, ActiveProject.Id, PlugIn_Info.Panel_Name);
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        private void SingleDisconnect(Autodesk.Revit.DB.Document doc, Autodesk.Revit.UI.UIDocument uidoc)
        {
            // The transaction opens before the pick and is committed on every path, including a
            // cancelled pick, because the catch below absorbs the exception.
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc, "Disconnect Element");
            transaction.Start();
            try
            {
                // PickObject throws when the user cancels, which jumps straight to the empty
                // catch.
                Element ele = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                // Only elements passing Helper.ElementControl are disconnected; any other pick
                // gets an information dialog instead.
                if (Helper.ElementControl(ele))
                {
                    DisconnectSingleElement(ele);
                }
                else
                {
                    LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                        Language.Query("Please Select an element which created by the VELVEREN Bubar PlugIn!"),
                        Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                }
            }
            catch (Exception)
            { }
            transaction.Commit();
        }

        private void MultiDisconnect(Autodesk.Revit.DB.Document doc, Autodesk.Revit.UI.UIDocument uidoc)
        {
            // Kullanıcıya birden fazla eleman seçebileceğini bildir
            LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"),
                Language.Query("Select elements to disconnect. Click Finish when done."),
                Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));

            IList<Autodesk.Revit.DB.Reference> refs = null;
            try
            {
                // PickObjects ile birden fazla eleman seçimini aç
                refs = uidoc.Selection.PickObjects(
                    ObjectType.Element,
                    Language.Query("Select elements to disconnect. Click Finish when done."));
            }
            catch
            {
                // PickObjects throws on cancel, so the method leaves before any transaction has
                // been started.
                return; // Kullanıcı ESC veya iptal tuşuna bastı
            }

            // A null or empty selection exits without opening a transaction.
            if (refs == null || refs.Count == 0) return;

            // One transaction wraps the whole selection, so every disconnect in the batch is
            // committed together.
            Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc, "Multi Disconnect");
            transaction.Start();

            foreach (Autodesk.Revit.DB.Reference r in refs)
            {
                // The try around each element stops one failing element from halting the rest of
                // the batch.
                try
                {
                    Element ele = doc.GetElement(r);
                    if (ele != null && Helper.ElementControl(ele))
                    {
                        DisconnectSingleElement(ele);
                    }
                }
                catch (Exception)
                { }
            }

            transaction.Commit();
        }

        private void DisconnectSingleElement(Element ele)
        {
            // Connectors are gathered from every neighbour without checking which of them actually
            // link back to ele.
            List<Element> connected_Eles = LineProps.ConnectedElements(ele);
            List<Autodesk.Revit.DB.Connector> connectors = LineProps.ElementConnectors(ele);
            List<Autodesk.Revit.DB.Connector> connected_Connectors = new List<Autodesk.Revit.DB.Connector>();

            for (int i = 0; i < connected_Eles.Count(); i++)
            {
                foreach (Autodesk.Revit.DB.Connector conn in LineProps.ElementConnectors(connected_Eles[i]))
                {
                    connected_Connectors.Add(conn);
                }
            }
            // Each of ele's connectors is tested against every gathered connector, so 2 own
            // connectors and 6 gathered ones give 12 comparisons.
            for (int i = 0; i < connectors.Count(); i++)
            {
                for (int j = 0; j < connected_Connectors.Count(); j++)
                {
                    try
                    {
                        // Positions count as equal when the ModifyPoint results print to the same
                        // string, so coincident origins pair up even if the raw coordinates differ
                        // slightly.
                        if (LineProps.ModifyPoint(connectors[i].Origin).ToString().Equals(LineProps.ModifyPoint(connected_Connectors[j].Origin).ToString()))
                        {
                            // Any exception from DisconnectFrom is caught, so the loops move on to
                            // the next pair.
                            connectors[i].DisconnectFrom(connected_Connectors[j]);
                        }
                    }
                    catch (Exception)
                    { }
                }
            }
        }
    }
}
