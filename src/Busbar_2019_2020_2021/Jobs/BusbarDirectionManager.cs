/*
 * Propagates a consistent electric-current and neutral orientation along a connected busbar run in
 * a Revit model, then numbers its parts. ChangeDirection collects every element connected to a
 * picked or supplied element and rejects runs holding foreign or unsupported elements. It then
 * snapshots each element's parameters and per-connector face directions into
 * BusbarDirectionInfoBag records. A starter is chosen automatically or by the user and its flags
 * are set, then a walk from it reaches each neighbour and flips integer flag parameters wherever
 * the faces at the shared joint disagree. The walk order becomes the part number, and identical
 * parts then share a reference number; the stopProcess flag, shared by every step, makes later
 * steps return early.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using LangFrs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Busbar_2019_2020_2021.Commands
{
  public class BusbarDirectionManager
  {
    /// <summary>
    /// Active model; every parameter read, Regenerate call and transaction in this class goes
    /// through it.
    /// </summary>
    private Document doc;
    /// <summary>
    /// Used for the interactive picks and for refreshing the active view while the walk runs.
    /// </summary>
    private UIDocument uidoc;
    /// <summary>
    /// Element the walk starts from. In split mode it holds the constructor's element until
    /// DetermineStarterElement overwrites it; otherwise it is only set once a starter is chosen.
    /// </summary>
    private Element StarterElement;
    /// <summary>
    /// Decides which flags are corrected (electrical, neutral, or both in split mode) and whether
    /// the starter is chosen automatically or by the user.
    /// </summary>
    private DirectionModifyWorkingFor DirectionModifyWorkingFor;
    /// <summary>
    /// Every element connected to the picked one, in the order LineProps.GetAllConnectedElements
    /// returns them; that order decides which candidate is found first and which record the
    /// fallback search below returns.
    /// </summary>
    private List<Element> LineElements = new List<Element>();
    /// <summary>
    /// One record per entry of LineElements, filled by GetInformations and updated in place during
    /// the walk.
    /// </summary>
    private List<BusbarDirectionInfoBag> LineElementInformations = new List<BusbarDirectionInfoBag>();
    /// <summary>
    /// Set by any selection or validation step that fails; later steps check it and return without
    /// touching the model.
    /// </summary>
    private bool stopProcess = false;
    /// <summary>
    /// Next part number to hand out; the starter takes the first value, and each other element
    /// takes the next value the first time the walk reaches it.
    /// </summary>
    private int PartNumberCount = 1;
    /// <summary>
    /// Next new reference number; it only advances when a part matches no earlier part.
    /// </summary>
    private int ReferenceNumberCount = 1;
    /// <summary>
    /// Electrical and neutral modes use this constructor: the line is picked interactively and
    /// StarterElement starts out null.
    /// </summary>
    public BusbarDirectionManager(Document document, UIDocument uIDocument, DirectionModifyWorkingFor directionModifyWorkingFor)
    {
      doc = document;
      uidoc = uIDocument;
      DirectionModifyWorkingFor = directionModifyWorkingFor;
    }
    /// <summary>
    /// Split mode uses this constructor: the given element seeds the line collection in
    /// GeneralPreperations instead of an interactive pick.
    /// </summary>
    public BusbarDirectionManager(Document document, UIDocument uIDocument, DirectionModifyWorkingFor directionModifyWorkingFor, Element StarterElement)
    {
      doc = document;
      uidoc = uIDocument;
      DirectionModifyWorkingFor = directionModifyWorkingFor;
      this.StarterElement = StarterElement;
    }
    /// <summary>
    /// Runs the whole job: gather and validate the line, choose a starter by mode, then walk and
    /// write parameters. A failure in GeneralPreperations stops everything; StartChanges itself
    /// returns at once when no starter has been set.
    /// </summary>
    public void ChangeDirection()
    {
      GeneralPreperations();
      if (stopProcess)
        return;

      // Neutral and split modes choose the starter automatically and only the electrical mode asks
      // the user, so in split mode the constructor's element only decides which line is processed.
      if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction)
      {
        DetermineStarterElement();
      }
      else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction)
      {
        SetUserDefinedElectricalStarter();
      }
      else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
      {
        DetermineStarterElement();
      }
      StartChanges();
    }
    /// <summary>
    /// Chooses the starter by priority: the first Transformer family, else the first Panel family,
    /// else the first element with at least one unconnected connector. Family names are matched by
    /// case-sensitive substring. If nothing qualifies, StarterElement becomes null and StartChanges
    /// does nothing.
    /// </summary>
    private void DetermineStarterElement()
    {
      if (stopProcess) return;
      // An empty or missing line leaves StarterElement as it was.
      if (LineElements == null || LineElements.Count == 0) return;
      Element candidatePanel = null;
      Element candidateTransformer = null; 
      Element candidateAnyBoundaryElement = null;


      // Example: for a line ordered [open-ended straight, Panel, straight, Transformer], the open
      // straight is kept as the boundary candidate and the Panel as the panel candidate. The loop
      // then breaks at the Transformer, which wins.
      foreach (Element elem in LineElements)
      {
        if (elem is FamilyInstance fi)
        {
          string familyName = fi.Symbol.FamilyName;
          if (familyName.Contains("Transformer"))
          {
            candidateTransformer = elem;
            // A Transformer outranks every other candidate, so scanning can stop at the first one.
            break;
          } 
          else if (familyName.Contains("Panel"))
          {
            if (candidatePanel == null)
            {
              candidatePanel = elem;
            }
          }
        }

        // This check sits outside the FamilyInstance test, so any element with an empty connector
        // can become the boundary candidate.
        if (candidateAnyBoundaryElement == null)
        {
          if (LineProps.ElementsEmptyConnectors(elem).Count > 0)
          {
            candidateAnyBoundaryElement = elem;
          }
        }
      }

      if (candidateTransformer != null)
      {
        StarterElement = candidateTransformer;
      }
      else if (candidatePanel != null)
      {
        StarterElement = candidatePanel;
      }
      else
      {
        StarterElement = candidateAnyBoundaryElement;
      }
    }
    /// <summary>
    /// Lets the user pick the electrical starter and accepts it only if it is on the collected line
    /// and is a legal start. Transformer, Panel, B10 and B11 families are accepted wherever they
    /// sit. An element with an empty connector is accepted only if its Ref is a listed start code
    /// and the line holds no Transformer. Any other pick shows a message and sets stopProcess.
    /// </summary>
    private void SetUserDefinedElectricalStarter()
    {
      if (stopProcess) return;
      if (LineElements == null || LineElements.Count == 0)
      {
        stopProcess = true;
        return;
      }

      LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please select the Starter Element for Current Direction."), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
      Element userSelectedElement = null;

      try
      {
        // PickObject throws when the user cancels, and the catch below turns that into stopping
        // the job.
        Reference pickedRef = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "Please select the Starter Element for Current Direction.");
        userSelectedElement = doc.GetElement(pickedRef);
      }
      catch
      {
        stopProcess = true;
        return;
      }

      // Membership is tested by ElementId because the picked element comes from a fresh lookup,
      // not from LineElements itself.
      if (!LineElements.Any(e => e.Id == userSelectedElement.Id))
      {
        MessageBox.Show("The selected element does not belong to the processed Busbar line!", "Invalid Selection");
        stopProcess = true;
        return;
      }

      // If the line holds any Transformer, an open-ended module cannot start it; the user has to
      // pick the Transformer instead.
      bool hasTransformer = LineElements.Any(e => e is FamilyInstance fi && fi.Symbol.FamilyName.Contains("Transformer"));

      FamilyInstance fiEl = userSelectedElement as FamilyInstance;
      // A non-family element gets an empty name, so none of the family-name tests below can match
      // it.
      string famName = fiEl != null ? fiEl.Symbol.FamilyName : "";
      bool isTransformer = famName.Contains("Transformer");
      bool isPanel = famName.Contains("Panel");
      bool isB10or11 = famName.Contains("B10") || famName.Contains("B11");

      List<Connector> emptyConnectors = LineProps.ElementsEmptyConnectors(userSelectedElement);
      bool isBoundaryElement = emptyConnectors != null && emptyConnectors.Count > 0;
      // A missing Ref becomes an empty string, which is not a start code, so such an open end is
      // rejected.
      string refValue = LineProps.GetParmeterValue<string>(doc, userSelectedElement, "Ref") ?? string.Empty;
      string[] validStarterRefs = new[] { "X", "STD", "UX", "STD10" };
      // Only the element's side is upper-cased, so a Ref of std matches STD.
      bool isValidStarterRef = validStarterRefs.Contains(refValue.ToUpper());
      // Family-name matches are tested before the open-end check, so a Panel in the middle of the
      // line is still accepted.
      if (isTransformer || isPanel || isB10or11)
      {
        StarterElement = userSelectedElement;
      }
      else if (isBoundaryElement)
      {
        if (isValidStarterRef && !hasTransformer)
        {
          StarterElement = userSelectedElement;
        }
        else
        {
          if (hasTransformer)
          {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Warning"), Language.Query("This line contains a Transformer connection. You cannot set an open-ended standard module as the starter. Please select the Transformer."), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
          }
          else if (!isValidStarterRef)
          {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning, Language.Query("Warning"), Language.Query($"The selected open-ended element has an invalid 'Ref' value ({refValue}). Valid values to start are: X, STD, UX, STD10."), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
          }
          stopProcess = true;
        }
      }
      else
      {
        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("The selected element is located in the middle of the line (no empty connectors).\nPlease select a module with an open end, a Transformer, or a Panel."), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
        stopProcess = true;
      }
    }
    /// <summary>
    /// Sets the starter's own flags, then walks the line outward from it inside one transaction,
    /// correcting each newly reached element against the neighbour it was reached from. If the
    /// starter has no record, the model is left unchanged.
    /// </summary>
    private void StartChanges()
    {
      if (StarterElement == null) return;

      // The record is found by ElementId, so a starter that is not part of the collected line
      // yields null here.
      BusbarDirectionInfoBag starterInfo = LineElementInformations.FirstOrDefault(x => x.ElementId == StarterElement.Id);

      if (starterInfo != null)
      {
        Transaction TR = new Transaction(doc,"Make Directional Changes");
        TR.Start();
        // Connectors come from the snapshot taken in GetInformations, in the order
        // LineProps.ElementConnectors returned them.
        List<Connector> connectors = starterInfo.BusbarConnectorInfos.Select(ed => ed.Connector).ToList();
        // The starter takes the current counter value, which is 1 on a fresh instance.
        starterInfo.Part_Number = PartNumberCount.ToString();
        PartNumberCount++;

        // Only two- and three-connector starters get their own correction; a starter with any
        // other count is left unchanged, but the walk below still starts from it.
        if (connectors.Count().Equals(2))
        {
          // Only the first connected connector is used; for a starter at a line end, this is the
          // connector facing the rest of the run.
          Connector connectedConnector = connectors.FirstOrDefault(x => x.IsConnected);
          if (connectedConnector != null)
          {
            if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
            {
              // The connector's BasisZ is compared with the stored electrical face direction of
              // that same connector; the starter's flags change only when the two disagree.
              XYZ ClosetElectricalDirecton = connectedConnector.CoordinateSystem.BasisZ;
              BusbarConnectorInfo busbarConnector = starterInfo.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
              if (busbarConnector != null)
              {
                // Both sides pass through LineProps.ModifyPoint, as every comparison in the walk
                // does, before IsAlmostEqualTo tests them within its default tolerance.
                bool NeutralValuesEquals = LineProps.ModifyPoint(ClosetElectricalDirecton).IsAlmostEqualTo(LineProps.ModifyPoint(busbarConnector.ClosestElectricalDirection));
                if (NeutralValuesEquals == false)
                {
                  // The stored direction is negated rather than re-read, so the walk's first
                  // comparison sees the flipped value without a regenerate.
                  busbarConnector.ClosestElectricalDirection = -busbarConnector.ClosestElectricalDirection;
                  Parameter ElectricCurrentDirectionParameter = starterInfo.Element.LookupParameter("Electric current direction");
                  if (ElectricCurrentDirectionParameter != null && ElectricCurrentDirectionParameter.StorageType == StorageType.Integer)
                  {
                    int val = ElectricCurrentDirectionParameter.AsInteger();
                    // Toggle: any nonzero value becomes 0 and 0 becomes 1.
                    ElectricCurrentDirectionParameter.Set(val != 0 ? 0 : 1);
                  }
                  starterInfo.DirectionWasCorrected = true;
                }
              }
            }
            else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction)
            {
              // In neutral mode the starter's Neutral inside flag is toggled without any geometric
              // test, and the stored neutral direction of its connected connector is negated to
              // match.
              BusbarConnectorInfo busbarConnector = starterInfo.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
              Parameter NeutralInsideParameter = starterInfo.Element.LookupParameter("Neutral inside");
              if (NeutralInsideParameter != null && NeutralInsideParameter.StorageType == StorageType.Integer)
              {
                int val = NeutralInsideParameter.AsInteger();
                NeutralInsideParameter.Set(val != 0 ? 0 : 1);
              }
              busbarConnector.ClosestNeutralDirection = -busbarConnector.ClosestNeutralDirection;
              starterInfo.DirectionWasCorrected = true;
            }
          }
        }
        else if (connectors.Count().Equals(3))
        {
          // For a three-connector starter the flags are set rather than toggled, based on which
          // connector Id is joined. Through connector 3, Electric and Elbow current direction both
          // become 0. Through 1 or 2, Electric becomes 0 and Elbow becomes 1.
          Connector connectedConnector = connectors.FirstOrDefault(x => x.IsConnected);
          if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
          {
            BusbarConnectorInfo busbarConnector = starterInfo.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
            if (busbarConnector.Id == 3)
            {
              Parameter ElectricCurrentDirectionParameter = starterInfo.Element.LookupParameter("Electric current direction");
              if (ElectricCurrentDirectionParameter != null && ElectricCurrentDirectionParameter.StorageType == StorageType.Integer)
              {
                int val = ElectricCurrentDirectionParameter.AsInteger();
                ElectricCurrentDirectionParameter.Set(0);
              }
              ElectricCurrentDirectionParameter = starterInfo.Element.LookupParameter("Elbow current direction");
              if (ElectricCurrentDirectionParameter != null && ElectricCurrentDirectionParameter.StorageType == StorageType.Integer)
              {
                ElectricCurrentDirectionParameter.Set(0);
              }
              // In both branches the stored electrical direction of the joined connector is
              // negated, just as for two connectors.
              busbarConnector.ClosestElectricalDirection = -busbarConnector.ClosestElectricalDirection;
              starterInfo.DirectionWasCorrected = true;
            }
            else if (busbarConnector.Id == 2 || busbarConnector.Id == 1)
            {
              Parameter ElectricCurrentDirectionParameter = starterInfo.Element.LookupParameter("Electric current direction");
              if (ElectricCurrentDirectionParameter != null && ElectricCurrentDirectionParameter.StorageType == StorageType.Integer)
              {
                ElectricCurrentDirectionParameter.Set(0);
              }
              ElectricCurrentDirectionParameter = starterInfo.Element.LookupParameter("Elbow current direction");
              if (ElectricCurrentDirectionParameter != null && ElectricCurrentDirectionParameter.StorageType == StorageType.Integer)
              {
                ElectricCurrentDirectionParameter.Set(1);
              }
              busbarConnector.ClosestElectricalDirection = -busbarConnector.ClosestElectricalDirection;
              starterInfo.DirectionWasCorrected = true;
            }
          }
          else if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction)
          {
            // Neutral handling for a three-connector starter is the same unconditional toggle as
            // for two connectors.
            BusbarConnectorInfo busbarConnector = starterInfo.BusbarConnectorInfos.FirstOrDefault(x => x.Connector.Id == connectedConnector.Id);
            Parameter NeutralInsideParameter = starterInfo.Element.LookupParameter("Neutral inside");
            if (NeutralInsideParameter != null && NeutralInsideParameter.StorageType == StorageType.Integer)
            {
              int val = NeutralInsideParameter.AsInteger();
              NeutralInsideParameter.Set(val != 0 ? 0 : 1);
            }
            busbarConnector.ClosestNeutralDirection = -busbarConnector.ClosestNeutralDirection;
            starterInfo.DirectionWasCorrected = true;
          }
        }

        // The walk begins at the starter's record, which is marked corrected so no neighbour can
        // lead back into it.
        BusbarDirectionInfoBag currentInfo = LineElementInformations.FirstOrDefault(x => x.ElementId == StarterElement.Id);
        if (currentInfo != null)
          currentInfo.DirectionWasCorrected = true;


        // Each pass either reaches one uncorrected neighbour of currentInfo, or jumps to another
        // corrected record that still has uncorrected neighbours. Every reached element is marked
        // corrected, so each is corrected at most once and the loop ends when no such record
        // remains.
        while (currentInfo != null)
        {

          BusbarDirectionInfoBag nextInfo = null;
          // The next element is the first connected element, in LineProps.ConnectedElements order,
          // that has a record and is not yet corrected; elements without a record are ignored.
          var element = LineProps.ConnectedElements(currentInfo.Element);
          foreach (var ele in element)
          {
            var unusedCondition = LineElementInformations.FirstOrDefault(x => x.ElementId == ele.Id);
            if (unusedCondition != null && unusedCondition.DirectionWasCorrected == false)
            {
              nextInfo = unusedCondition;
              break;
            }
          }

          if (nextInfo != null)
          {
            // These lists belong to the records, so the connector objects matched here are the
            // snapshots whose directions are compared below.
            List<BusbarConnectorInfo> currentConnectorInfos = currentInfo.BusbarConnectorInfos;
            List<BusbarConnectorInfo> nextConnectorInfos = nextInfo.BusbarConnectorInfos;
            BusbarConnectorInfo currentConnectorInfoBag = null;
            BusbarConnectorInfo nextConnectorInfoBag = null;
            // Finds the first pair of connectors, one on each element, that are joined to each
            // other; eslesmeBulundu lets the outer loop stop as soon as the inner one matches.
            foreach (var nextConnector in nextConnectorInfos)
            {
              bool eslesmeBulundu = false;

              foreach (var currentConnector in currentConnectorInfos)
              {
                if (currentConnector.Connector.IsConnectedTo(nextConnector.Connector))
                {
                  currentConnectorInfoBag = currentConnector;
                  nextConnectorInfoBag = nextConnector;
                  eslesmeBulundu = true;
                  break;
                }
              }

              if (eslesmeBulundu) break;
            }
            // If no joined pair is found, the element is still marked corrected and numbered
            // below, but its flags stay as they are.
            if (nextConnectorInfoBag != null)
            {
              // Any exception while correcting this element is shown in a message box, and the
              // walk goes on as if it had succeeded.
              try 
              {
                // A three-connector element with both Elbow and Electric current direction at 1 is
                // first reduced to one set flag. Elbow is cleared when entered through connector 1
                // or 2, and Electric when entered through any other connector. The geometry is
                // then regenerated and the record re-read before the comparisons below.
                if (nextInfo.ConnectorCount == 3)
                {
                  if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
                  {
                    if(nextConnectorInfoBag.Id == 1 || nextConnectorInfoBag.Id == 2)
                    {
                      Parameter ElbowCurrentDirection = nextInfo.Element.LookupParameter("Elbow current direction");
                      Parameter ElectricCurrentDirection = nextInfo.Element.LookupParameter("Electric current direction");
                      if(ElbowCurrentDirection.AsInteger() == 1 && ElectricCurrentDirection.AsInteger() == 1)
                      {
                        ElbowCurrentDirection.Set(0);
                        // Regenerate before the re-read so the face directions reflect the cleared
                        // flag.
                        doc.Regenerate();
                        RefreshSingleElementInfo(nextInfo);
                      }
                    }
                    else
                    {
                      
                      Parameter ElbowCurrentDirection = nextInfo.Element.LookupParameter("Elbow current direction");
                      Parameter ElectricCurrentDirection = nextInfo.Element.LookupParameter("Electric current direction");

                      if (ElbowCurrentDirection.AsInteger() == 1 && ElectricCurrentDirection.AsInteger() == 1)
                      {
                        ElectricCurrentDirection.Set(0);
                        doc.Regenerate();
                        RefreshSingleElementInfo(nextInfo);
                      }
                    }
                  }
                }

                // Electrical correction compares the face direction on the current element's side
                // of the joint with the next element's side, and changes the next element's flags
                // on a mismatch.
                if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Electrical_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
                {
                  // Entry through connector 1 or 2: a mismatch toggles Electric current direction,
                  // and Elbow current direction is cleared in every case.
                  if (nextConnectorInfoBag.Id == 1 || nextConnectorInfoBag.Id == 2)
                  {
                    bool ElectricalValuesEquals = LineProps.ModifyPoint(currentConnectorInfoBag.ClosestElectricalDirection).IsAlmostEqualTo(LineProps.ModifyPoint(nextConnectorInfoBag.ClosestElectricalDirection));
                    if (ElectricalValuesEquals == false)
                    {
                      Parameter ElectricCurrentDirection = nextInfo.Element.LookupParameter("Electric current direction");
                      if (ElectricCurrentDirection != null)
                        ElectricCurrentDirection.Set(ElectricCurrentDirection.AsInteger() == 0 ? 1 : 0);
                    }
                      
                    Parameter ElbowCurrentDirection = nextInfo.Element.LookupParameter("Elbow current direction");
                    if(ElbowCurrentDirection != null)
                      ElbowCurrentDirection.Set(0);



                   
                  }
                  else if (nextConnectorInfoBag.Id == 3)
                  {
                    // Entry through connector 3: a mismatch is fixed by setting Elbow to 1 and
                    // Electric to 0 rather than toggling.
                    bool ElectricalValuesEquals = LineProps.ModifyPoint(currentConnectorInfoBag.ClosestElectricalDirection).IsAlmostEqualTo(LineProps.ModifyPoint(nextConnectorInfoBag.ClosestElectricalDirection));
                    if (ElectricalValuesEquals == false)
                    {
                      Parameter ElbowCurrentDirection = nextInfo.Element.LookupParameter("Elbow current direction");
                      if (ElbowCurrentDirection != null)
                        ElbowCurrentDirection.Set(1);

                      Parameter ElectricCurrentDirection = nextInfo.Element.LookupParameter("Electric current direction");
                      if (ElectricCurrentDirection != null)
                        ElectricCurrentDirection.Set(0);
                    }
                  }

                  // Changed parameters move the faces, so the record is rebuilt and the joint
                  // matched again on the new BusbarConnectorInfo objects; the earlier ones are no
                  // longer in the list.
                  RefreshSingleElementInfo(nextInfo);
                  currentConnectorInfos = currentInfo.BusbarConnectorInfos;
                  nextConnectorInfos = nextInfo.BusbarConnectorInfos;
                  currentConnectorInfoBag = null;
                  nextConnectorInfoBag = null;
                  foreach (var nextConnector in nextConnectorInfos)
                  {
                    bool eslesmeBulundu = false;

                    foreach (var currentConnector in currentConnectorInfos)
                    {
                      if (currentConnector.Connector.IsConnectedTo(nextConnector.Connector))
                      {
                        currentConnectorInfoBag = currentConnector;
                        nextConnectorInfoBag = nextConnector;
                        eslesmeBulundu = true;
                        break;
                      }
                    }

                    if (eslesmeBulundu) break;
                  }
                  // Second check on the refreshed geometry: a remaining mismatch toggles Electric
                  // current direction once more.
                  bool ElectricalValuesEquals2 = LineProps.ModifyPoint(currentConnectorInfoBag.ClosestElectricalDirection).IsAlmostEqualTo(LineProps.ModifyPoint(nextConnectorInfoBag.ClosestElectricalDirection));
                  if (ElectricalValuesEquals2 == false)
                  {
                    Parameter ElectricCurrentDirection = nextInfo.Element.LookupParameter("Electric current direction");
                    if (ElectricCurrentDirection != null)
                      ElectricCurrentDirection.Set(ElectricCurrentDirection.AsInteger() == 0 ? 1 : 0);
                  }


                  // SPECIAL LEG
                  SpecialLegController(nextInfo);

                }

                // Neutral correction runs in neutral mode, and in split mode after the electrical
                // correction. It follows the same sequence on Neutral inside and the neutral face
                // directions: compare, toggle, refresh, match again, compare again.
                if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Neutral_Direction || DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
                {
                  bool NeutralValuesEquals = LineProps.ModifyPoint(currentConnectorInfoBag.ClosestNeutralDirection).IsAlmostEqualTo(LineProps.ModifyPoint(nextConnectorInfoBag.ClosestNeutralDirection));
                  if (NeutralValuesEquals == false)
                  {
                    Parameter NeutralInside = nextInfo.Element.LookupParameter("Neutral inside");
                    if (NeutralInside != null) 
                      NeutralInside.Set(NeutralInside.AsInteger() == 0 ? 1 : 0);
                  }

                  RefreshSingleElementInfo(nextInfo);
                  currentConnectorInfos = currentInfo.BusbarConnectorInfos;
                  nextConnectorInfos = nextInfo.BusbarConnectorInfos;
                  currentConnectorInfoBag = null;
                  nextConnectorInfoBag = null;
                  foreach (var nextConnector in nextConnectorInfos)
                  {
                    bool eslesmeBulundu = false;

                    foreach (var currentConnector in currentConnectorInfos)
                    {
                      if (currentConnector.Connector.IsConnectedTo(nextConnector.Connector))
                      {
                        currentConnectorInfoBag = currentConnector;
                        nextConnectorInfoBag = nextConnector;
                        eslesmeBulundu = true;
                        break;
                      }
                    }

                    if (eslesmeBulundu) break;
                  }
                  // Second neutral check on the refreshed geometry; a remaining mismatch toggles
                  // Neutral inside again.
                  bool ElectricalValuesEquals = LineProps.ModifyPoint(currentConnectorInfoBag.ClosestNeutralDirection).IsAlmostEqualTo(LineProps.ModifyPoint(nextConnectorInfoBag.ClosestNeutralDirection));
                  if (ElectricalValuesEquals == false)
                  {
                    Parameter NeutralInside = nextInfo.Element.LookupParameter("Neutral inside");
                    if (NeutralInside != null)
                      NeutralInside.Set(NeutralInside.AsInteger() == 0 ? 1 : 0);
                  }
                }

                // The final view refresh and re-read leave the record matching the model before
                // this element can become currentInfo.
                uidoc.RefreshActiveView();
                RefreshSingleElementInfo(nextInfo);
              }
              catch(Exception ex)
              {
                MessageBox.Show(ex.ToString());

              }

            }

            // UsageCount starts at 1 for elements with up to two connectors and at 2 for more, and
            // the walk moves onto an element only when it reaches 0. Example: a straight goes from
            // 1 to 0 and becomes current at once. A three-connector element goes from 2 to 1, so
            // the walk stays where it is and reaches the element later through the fallback
            // search.
            nextInfo.UsageCount = nextInfo.UsageCount - 1;
            nextInfo.DirectionWasCorrected = true;
            if (nextInfo.UsageCount == 0)
            {
              currentInfo = nextInfo;
            }
            // An element keeps the part number it got the first time it was reached.
            if(nextInfo.Part_Number == null)
            {
              nextInfo.Part_Number = (PartNumberCount).ToString();
              PartNumberCount++;
            }

          }
          else
          {
            // Fallback: the first record in LineElementInformations order that is corrected, still
            // has UsageCount above 0, and has an uncorrected neighbour on the line. Null ends the
            // walk.
            currentInfo = LineElementInformations.FirstOrDefault(info => info.DirectionWasCorrected == true && info.UsageCount > 0 && LineProps.ConnectedElements(info.Element).Any(neighbor => LineElementInformations.Any(li => li.ElementId == neighbor.Id && li.DirectionWasCorrected == false)));

          }
        }
        // All flag changes are committed before numbering; SettingParametersIntoLine then starts
        // the same Transaction object again.
        TR.Commit();
        SettingParametersIntoLine(TR);
      }
    }

    /// <summary>
    /// Shows each element in turn by creating a pipe from the origin to its midpoint, waiting on a
    /// message box, then deleting the pipe, all inside one transaction.
    /// </summary>
    private void Logger(List<Element> elements)
    {
      Transaction tr = new Transaction(doc,"Log Test");
      tr.Start();
      foreach (var element in elements)
      {
        var newLineFamilyInstance = LineProps.CreatePipe(doc,new XYZ(0,0,0), LineProps.MidPoint(element));
        doc.Regenerate();
        MessageBox.Show("Log...");
        doc.Delete(newLineFamilyInstance.Id);
      }
      tr.Commit();
    }
    /// <summary>
    /// Collects and validates the line, then fills LineElementInformations. Split mode uses the
    /// constructor's element; the other modes let the user pick any element of the line. Any
    /// failure sets stopProcess and returns before records are built.
    /// </summary>
    private void GeneralPreperations()
    {
      // This local shadows the field, so the element picked here only seeds the line and never
      // becomes the starter itself.
      Element StarterElement = null;
      if (DirectionModifyWorkingFor == DirectionModifyWorkingFor.Split_Method)
      {
        StarterElement = this.StarterElement;
      }
      else
      {
        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation,Language.Query("Information"), Language.Query("Please Select Busbar Line!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
        try
        {
          Reference reference = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, "Please Select the Element for Current Direction Method");
          StarterElement = doc.GetElement(reference);
        }
        catch
        {
          stopProcess = true;
          return;
        }
      }
     

      if (StarterElement == null)
      {
        stopProcess = true;
        return;
      }

      // Everything connected to the picked element forms the line, so the pick does not have to be
      // at an end.
      LineElements = LineProps.GetAllConnectedElements(StarterElement);
      if (LineElements == null || LineElements.Count == 0)
      {
        stopProcess = true;
        return;
      }

      // The ownership check runs first, so a foreign element gets its own warning before the
      // family-instance and transition-angle checks.
      ControlingAllElements();

      if (stopProcess)
      {
        LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconWarning,Language.Query("Warning"), Language.Query("Inside your busbar routing there is an element which wasn't created from VELVEREN Busbar Plug-In!"), Language.Query("Copyrights © 2026 All Rights Reserved by VELVEREN Inc."));
        return;
      }
      // GetInformations casts every element to FamilyInstance, and it is only reached after
      // ProcessController has accepted every element as one.
      ProcessController(LineElements);
      if(stopProcess != true)
        GetInformations();
    }

    /// <summary>
    /// If the element has a special-edition leg and its Electric current direction now differs from
    /// the value read when the job started, CorrectBendLegData swaps the leg values.
    /// </summary>
    private void SpecialLegController(BusbarDirectionInfoBag busbarDirectionInfo)
    {
      if (IsThereABendLeg(busbarDirectionInfo))
      {
        bool NeedCorrection = false;
        Parameter ElectricCurrentParam = busbarDirectionInfo.Element.LookupParameter("Electric current direction");
        if(ElectricCurrentParam != null)
        {
          if (busbarDirectionInfo.FirstElectricalValue != ElectricCurrentParam.AsInteger())
          {
            NeedCorrection = true;
          }

        }

        if (NeedCorrection)
          CorrectBendLegData(busbarDirectionInfo);
      }
    }
    /// <summary>
    /// Regenerates first, so connectors and face directions reflect the parameter changes made just
    /// before, then re-reads the three flags and rebuilds BusbarConnectorInfos from scratch. Leg,
    /// dimension and UsageCount fields keep their earlier values.
    /// </summary>
    private void RefreshSingleElementInfo(BusbarDirectionInfoBag infoBag)
    {
      doc.Regenerate();

      infoBag.ElectricalVal = LineProps.GetParmeterValue<int>(doc, infoBag.Element, "Electric current direction");
      infoBag.Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, infoBag.Element, "Elbow current direction");
      infoBag.NoutralValue = LineProps.GetParmeterValue<int>(doc, infoBag.Element, "Neutral inside");

      // Clearing drops the connector records callers may still hold, which is why callers match
      // the joint again after a refresh.
      infoBag.BusbarConnectorInfos.Clear();
      List<Connector> additionalConnectorInfos = LineProps.ElementConnectors(infoBag.Element);
      foreach (Connector connector in additionalConnectorInfos)
      {
        XYZ ElectricDirection = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.Electrical_Direction, null, connector, false);
        XYZ ElectricDirectionPoint = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.Electrical_Direction, null, connector, true);
        XYZ NeutralDirection = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, false);
        XYZ NeutralDirectionPoint = LineProps.GetFaceDirectionByArea(infoBag.Element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, true);
        BusbarConnectorInfo busbarConnectorBag = new BusbarConnectorInfo()
        {
          Id = connector.Id,
          Connector = connector,
          ClosestElectricalDirection = ElectricDirection,
          ClosestElectricalDirectionPoint = ElectricDirectionPoint,
          ClosestNeutralDirection = NeutralDirection,
          ClosestNeutralDirectionPoint = NeutralDirectionPoint,
        };
        infoBag.BusbarConnectorInfos.Add(busbarConnectorBag);
      }
    }



    /// <summary>
    /// Checks each element that passes Helper.ElementControl. Family instances must pass
    /// Helper.IsElementOurs(element, true), and any other element must be a Duct whose name passes
    /// Helper.IsElementOurs. Any other element, or a failed check, sets stopProcess and ends the
    /// scan; elements that fail ElementControl are skipped.
    /// </summary>
    private void ControlingAllElements()
    {
      foreach (var element in LineElements)
      {
        if (Helper.ElementControl(element))
        {
          try
          {
            if (LineProps.ElementIsFamilyInstance(element))
            {
              if (Helper.IsElementOurs(element, true))
              {
                continue;
              }
              else
              {
                stopProcess = true;
                break;
              }
            }
            else
            {
              string ductName = string.Empty;
              if (element is Duct duct)
              {
                ductName = duct.Name;
              }
              if (!string.IsNullOrEmpty(ductName))
              {
                if (Helper.IsElementOurs(ductName))
                {
                  continue;
                }
                else
                {
                  stopProcess = true;
                  break;
                }
              }
              else
              {
                stopProcess = true;
                break;
              }
            }
          }
          catch (Exception ex)
          {
            // An exception on one element is shown, and the scan goes on with the next element
            // without stopping the job.
            MessageBox.Show(ex.ToString());
          }


        }
      }
    }
    

    /// <summary>
    /// Builds one record per line element. It holds the three flags, Ref, the special-edition
    /// flags, custom leg and dimension values, and connector counts. Each connector's entry gets
    /// two electrical and two neutral values from LineProps.GetFaceDirectionByArea.
    /// FirstElectricalValue keeps the starting Electric current direction so SpecialLegController
    /// can detect later flips.
    /// </summary>
    private void GetInformations()
    {
      if (stopProcess) return;

      foreach (var element in LineElements)
      {
        List<Connector> connectors = LineProps.ElementConnectors(element);
        BusbarDirectionInfoBag lineElementInformations = new BusbarDirectionInfoBag()
        {
          Element = element,
          ElementId = element.Id,
          FamilySymbolName = (element as FamilyInstance).Symbol.FamilyName,
          DirectionWasCorrected = false,
          Ref = LineProps.GetParmeterValue<string>(doc, element, "Ref"),
          G_ProductTypeId = LineProps.GetParmeterValue<int>(doc, element, "G-ProductTypeId"),
          Special_Edition_O = LineProps.GetParmeterValue<int>(doc, element, "Special edition O"),
          Special_Edition_C = LineProps.GetParmeterValue<int>(doc, element, "Special edition C"),
          Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, element, "Special edition AO"),
          Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, element, "Special edition AC"),
          NoutralValue = LineProps.GetParmeterValue<int>(doc, element, "Neutral inside"),
          FirstElectricalValue = LineProps.GetParmeterValue<int>(doc, element, "Electric current direction"),
          ElectricalVal = LineProps.GetParmeterValue<int>(doc, element, "Electric current direction"),
          Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc, element, "Elbow current direction"),
          ConnectorCount = LineProps.ElementConnectors(element).Count(),
          EmptyConnectorCount = LineProps.ElementsEmptyConnectors(element).Count(),
          UsageCount = ConvertToLineCount(LineProps.ElementConnectors(element).Count()),

          O_Custom = LineProps.GetParmeterValue<double>(doc, element, "O custom"),
          C_Custom = LineProps.GetParmeterValue<double>(doc, element, "C custom"),
          AO_Custom = LineProps.GetParmeterValue<double>(doc, element, "AO custom"),
          AC_Custom = LineProps.GetParmeterValue<double>(doc, element, "AC custom"),

          A = LineProps.GetParmeterValue<double>(doc, element, "A"),
          A1 = LineProps.GetParmeterValue<double>(doc, element, "A1"),
          B = LineProps.GetParmeterValue<double>(doc, element, "B"),
          B1 = LineProps.GetParmeterValue<double>(doc, element, "B1"),
          C = LineProps.GetParmeterValue<double>(doc, element, "C"),
          H = LineProps.GetParmeterValue<double>(doc, element, "H"),
          O_Dimen = LineProps.GetParmeterValue<double>(doc, element, "O_Dimen"),
          C_Dimen = LineProps.GetParmeterValue<double>(doc, element, "C_Dimen"),
          D_RotationAngle = LineProps.GetParmeterValue<double>(doc, element, "D_RotationAngle"),
          G_Mark = LineProps.GetParmeterValue<string>(doc, element, "G_Mark"),
          AC = LineProps.GetParmeterValue<double>(doc, element, "AC"),
          AO = LineProps.GetParmeterValue<double>(doc, element, "AO"),
          Angle1_Custom = LineProps.GetParmeterValue<double>(doc, element, "Angle 1_custom"),
          Angle2_Custom = LineProps.GetParmeterValue<double>(doc, element, "Angle 2_custom"),
          O_Dim = LineProps.GetParmeterValue<double>(doc, element, "O_Dim"),
          C_Dim = LineProps.GetParmeterValue<double>(doc, element, "C_Dim"),


        };
        foreach (var connector in connectors)
        {
          // The paired calls differ only in their last argument; the false result is stored as the
          // direction and the true result as the point.
          XYZ ElectricDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, false);
          XYZ ElectricDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.Electrical_Direction, null, connector, true);
          XYZ NeutralDirection = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, false);
          XYZ NeutralDirectionPoint = LineProps.GetFaceDirectionByArea(element, BusbarDirectionAreas.NeutralAreaNormal, BusbarDirectionAreas.NeutralAreaBlend, connector, true);
          BusbarConnectorInfo busbarConnectorBag = new BusbarConnectorInfo()
          {
            Id = connector.Id,
            ClosestElectricalDirection = ElectricDirection,
            ClosestElectricalDirectionPoint = ElectricDirectionPoint,
            ClosestNeutralDirection = NeutralDirection,
            ClosestNeutralDirectionPoint = NeutralDirectionPoint,
            Connector = connector,
          };
          lineElementInformations.BusbarConnectorInfos.Add(busbarConnectorBag);
        }
        LineElementInformations.Add(lineElementInformations);
      }
    }

    /// <summary>
    /// Rejects the line at the first element that is not a family instance or is a transition
    /// angle, showing a message and setting stopProcess.
    /// </summary>
    private void ProcessController(List<Element> elements)
    {
      for (int i = 0; i < elements.Count(); i++)
      {
        if (LineProps.ElementIsFamilyInstance(elements[i]) == false)
        {
            LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Invalid selection. Please select a line split by the VELVEREN Busbar Plugin.", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            stopProcess = true;
            return;
        }

        if (LineProps.ElementIsTransitionAngle(elements[i]) == true)
        {
          LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Transition Angle element detected. Please remove it before proceeding.", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
          stopProcess = true;
          return;
        }
      }
    }
    
    /// <summary>
    /// Starts the given transaction again and orders records by part number. Outside neutral mode,
    /// Ref, legs and dimensions are re-read, because the walk may have swapped legs since
    /// GetInformations. Each element then gets a reference number shared with any earlier part that
    /// has equal Ref, G_Mark and dimensions.
    /// </summary>
    private void SettingParametersIntoLine(Transaction transaction)
    {
      transaction.Start();
      doc.Regenerate();

      List<BusbarDirectionInfoBag> listOfBusbarInfoBags = new List<BusbarDirectionInfoBag>();
      // int.Parse orders the parts numerically, so part 10 follows part 9 rather than part 1.
      LineElementInformations = LineElementInformations.OrderBy(x => int.Parse(x.Part_Number)).ToList();

      if (DirectionModifyWorkingFor != DirectionModifyWorkingFor.Neutral_Direction)
      {
        foreach (var lineElement in LineElementInformations)
        {
          lineElement.Ref = LineProps.GetParmeterValue<string>(doc, lineElement.Element, "Ref");
          lineElement.Special_Edition_O = LineProps.GetParmeterValue<int>(doc, lineElement.Element, "Special edition O");
          lineElement.Special_Edition_C = LineProps.GetParmeterValue<int>(doc, lineElement.Element, "Special edition C");
          lineElement.Special_Edition_AO = LineProps.GetParmeterValue<int>(doc, lineElement.Element, "Special edition AO");
          lineElement.Special_Edition_AC = LineProps.GetParmeterValue<int>(doc, lineElement.Element, "Special edition AC");


          lineElement.O_Custom = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "O custom");
          lineElement.C_Custom = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "C custom");
          lineElement.AO_Custom = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "AO custom");
          lineElement.AC_Custom = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "AC custom");

          lineElement.A = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "A");
          lineElement.A1 = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "A1");
          lineElement.B = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "B");
          lineElement.B1 = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "B1");
          lineElement.C = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "C");
          lineElement.H = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "H");
          lineElement.O_Dimen = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "O_Dimen");
          lineElement.C_Dimen = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "C_Dimen");
          lineElement.D_RotationAngle = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "D_RotationAngle");
          lineElement.G_Mark = LineProps.GetParmeterValue<string>(doc, lineElement.Element, "G_Mark");
          lineElement.AC = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "AC");
          lineElement.AO = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "AO");
          lineElement.Angle1_Custom = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "Angle 1_custom");
          lineElement.Angle2_Custom = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "Angle 2_custom");
          lineElement.O_Dim = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "O_Dim");
          lineElement.C_Dim = LineProps.GetParmeterValue<double>(doc, lineElement.Element, "C_Dim");
        }
      }
      doc.Regenerate();

      foreach (var busbarElement in LineElementInformations)
      {

        // Dimensions are compared for exact equality, so doubles that differ only in their last
        // digits count as different parts.
        BusbarDirectionInfoBag alreadyExistsBusbar = listOfBusbarInfoBags.FirstOrDefault(p => string.Equals(p.Ref, busbarElement.Ref) && 
                                                                                              string.Equals(p.G_Mark, busbarElement.G_Mark) && 
                                                                                              p.A.Equals(busbarElement.A) && 
                                                                                              p.B.Equals(busbarElement.B) && 
                                                                                              p.C.Equals(busbarElement.C) && 
                                                                                              p.A1.Equals(busbarElement.A1) && 
                                                                                              p.B1.Equals(busbarElement.B1) && 
                                                                                              p.H.Equals(busbarElement.H) && 
                                                                                              p.O_Dimen.Equals(busbarElement.O_Dimen) && 
                                                                                              p.C_Dimen.Equals(busbarElement.C_Dimen) && 
                                                                                              p.D_RotationAngle.Equals(busbarElement.D_RotationAngle));
        // Example: parts 1, 2 and 3 where parts 1 and 3 match on every key get reference numbers
        // 1, 2 and 1, and the counter ends at 3.
        if (alreadyExistsBusbar != null)
        {
          busbarElement.RefereneceNumber = alreadyExistsBusbar.RefereneceNumber;
        }
        else
        {
          busbarElement.RefereneceNumber = ReferenceNumberCount;
          listOfBusbarInfoBags.Add(busbarElement);
          ReferenceNumberCount++;
        }
        // The part number goes to its own parameter, and the reference number is written as text
        // to both Reference Number and Position.
        LineProps.SetParameterValue(busbarElement.Element, "VELVEREN_PCN", busbarElement.Part_Number);
        LineProps.SetParameterValue(busbarElement.Element, "Reference Number", busbarElement.RefereneceNumber.ToString());
        LineProps.SetParameterValue(busbarElement.Element, "Position", busbarElement.RefereneceNumber.ToString());
      }
      doc.Regenerate();
      transaction.Commit();
    }

    /// <summary>
    /// For each record, draws temporary pipes from each connector origin to its stored electrical
    /// and neutral points, and shows the connector listing in a message box. The pipes are then
    /// deleted; a missing point is listed but gets no pipe.
    /// </summary>
    private void LogConnectorInformations()
    {
      Transaction tr = new Transaction(doc, "Log Detailed Connector Info");
      tr.Start();
      try
      {
        foreach (var item in LineElementInformations)
        {
          System.Text.StringBuilder log = new System.Text.StringBuilder();
          log.AppendLine($"Element ID: {item.ElementId}");
          log.AppendLine("--------------------------------------------------");
          List<ElementId> tempElements = new List<ElementId>();
          foreach (var conn in item.BusbarConnectorInfos)
          {
            log.AppendLine($"Connector ID: {conn.Id}");
            XYZ origin = conn.Connector.Origin;
            if (conn.ClosestElectricalDirectionPoint != null)
            {
              log.AppendLine($"  [Electrical Point]: {PointString(conn.ClosestElectricalDirectionPoint)}");
              var newLineFamilyInstance1 = LineProps.CreatePipe(doc, origin, conn.ClosestElectricalDirectionPoint);
              if (newLineFamilyInstance1 != null)
                tempElements.Add(newLineFamilyInstance1.Id);
            }
            else
            {
              log.AppendLine("  [Electrical Point]: NULL (Bulunamadı)");
            }

            if (conn.ClosestNeutralDirectionPoint != null)
            {
              log.AppendLine($"  [Neutral Point]   : {PointString(conn.ClosestNeutralDirectionPoint)}");
              var newLineFamilyInstance2 = LineProps.CreatePipe(doc, origin, conn.ClosestNeutralDirectionPoint);
              if (newLineFamilyInstance2 != null)
                tempElements.Add(newLineFamilyInstance2.Id);
            }
            else
            {
              log.AppendLine("  [Neutral Point]   : NULL (Bulunamadı)");
            }
            log.AppendLine("-");
          }
          doc.Regenerate();
          uidoc.RefreshActiveView();
          MessageBox.Show(log.ToString(), "Connector Info Details");
          // Pipes are deleted per element, so only that element's markers are visible while its
          // message box is open.
          if(tempElements.Count > 0)
          {
            doc.Delete(tempElements);
          }
        }
      }
      catch (System.Exception ex)
      {
        MessageBox.Show("Loglama sırasında hata: " + ex.Message);
      }
      tr.Commit();

    }
    /// <summary>
    /// Marks the starter with a temporary pipe from the origin to its midpoint while a message box
    /// is open, then deletes the pipe.
    /// </summary>
    private void LogOfStarterElement()
    { 
      Transaction tr = new Transaction(doc, "Log Of Starter Element");
      tr.Start();
      var newLineFamilyInstance1 = LineProps.CreatePipe(doc, new XYZ(0, 0, 0), LineProps.MidPoint(StarterElement));
      doc.Regenerate();
      MessageBox.Show("Starter Element", "Starter Info Details");
      doc.Delete(newLineFamilyInstance1.Id);
      tr.Commit();
    }

    /// <summary>
    /// How many times an element is reached before the walk moves onto it: 2 for more than two
    /// connectors, otherwise 1. Example: 3 gives 2, 2 gives 1, 0 gives 1.
    /// </summary>
    internal static int ConvertToLineCount(int connectorCount)
    {
      if(connectorCount > 2)
      {
        return 2;
      }
      else
        return 1;
    }

    /// <summary>
    /// Formats each coordinate with two decimals, e.g. (1, 2.5, -3) becomes (1.00, 2.50, -3.00); a
    /// null point gives the text null.
    /// </summary>
    internal static string PointString(XYZ point)
    {
      if (point == null) return "null";
      return $"({point.X:F2}, {point.Y:F2}, {point.Z:F2})";
    }

    /// <summary>
    /// The O/C pair takes precedence, so an element flagged on both pairs only gets O and C
    /// swapped.
    /// </summary>
    private void CorrectBendLegData(BusbarDirectionInfoBag elementInfo)
    {
      if(elementInfo.Special_Edition_O == 1 || elementInfo.Special_Edition_C == 1)
      {
        ReverseBendLegData(elementInfo, "O", "C");
      }
      else if(elementInfo.Special_Edition_AO == 1 || elementInfo.Special_Edition_AC == 1)
      {
        ReverseBendLegData(elementInfo, "AO", "AC");
      }
    }
    /// <summary>
    /// Swaps two legs by name via reflection on the record: the {leg}_Custom and
    /// Special_Edition_{leg} properties supply the values, which are written crosswise into the
    /// {leg} custom and Special edition {leg} parameters. Example: with O custom 300 and C custom
    /// 500, afterwards O custom is 500 and C custom is 300. Values come from the record, not from a
    /// fresh read.
    /// </summary>
    private void ReverseBendLegData(BusbarDirectionInfoBag info, string leg1, string leg2)
    {

      var type = typeof(BusbarDirectionInfoBag);

      // A property that does not exist yields null through ?., and that null is passed on to
      // SetParameterValue unchanged.
      var pLeg1Val = type.GetProperty($"{leg1}_Custom")?.GetValue(info);
      var pLeg2Val = type.GetProperty($"{leg2}_Custom")?.GetValue(info);

      var spLeg1Val = type.GetProperty($"Special_Edition_{leg1}")?.GetValue(info);
      var spLeg2Val = type.GetProperty($"Special_Edition_{leg2}")?.GetValue(info);

      LineProps.SetParameterValue(info.Element, $"{leg2} custom", pLeg1Val);
      LineProps.SetParameterValue(info.Element, $"{leg1} custom", pLeg2Val);

      LineProps.SetParameterValue(info.Element, $"Special edition {leg2}", spLeg1Val);
      LineProps.SetParameterValue(info.Element, $"Special edition {leg1}", spLeg2Val);

      // Regenerate so the swapped legs show in the geometry before the walk compares this element
      // again.
      doc.Regenerate();
    }

    /// <summary>
    /// True if any of the four special-edition flags equals 1.
    /// </summary>
    internal static bool IsThereABendLeg(BusbarDirectionInfoBag busbarDirectionInfoBag)
    {
      return (busbarDirectionInfoBag.Special_Edition_O == 1 ||
        busbarDirectionInfoBag.Special_Edition_C == 1 ||
        busbarDirectionInfoBag.Special_Edition_AC == 1 ||
        busbarDirectionInfoBag.Special_Edition_AO == 1);
    }
  }
}
