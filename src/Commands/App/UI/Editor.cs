/*
 * Recomputes the current-direction, neutral-direction, elbow and special-edition parameters of the
 * connected elements of a busbar line in a Revit document. It can also compute a running voltage
 * drop, with a colour override for each element. Each public operation collects the line through
 * LineProps, sets the Has* flags, and picks or checks a start element. It then walks the line from
 * that start, appending each element to editorElementsList in walking order, while
 * DirectionCorrecter compares each new element with the one before it. The walk only changes
 * in-memory EditorElement records; SetCorrectValues then writes them back to the element
 * parameters inside the caller's transaction. Non-family elements or transition angles on the line
 * roll the transaction back and show a dialog instead.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI;
using Busbar_2025;

namespace Busbar_2025.Commands.App.UI
{
	internal class Editor
	{
		/// <summary>
		/// Set once a rollback has happened in SwitchElectricalDirection and never cleared, so a
		/// second call on the same instance skips all of its writing steps.
		/// </summary>
		private bool rollback;

		private Document doc_Editor;

		/// <summary>
		/// Factor from UnitType for the document; it multiplies the nominal-current parameter in
		/// every voltage-drop formula here.
		/// </summary>
		private double unitfactor;

		private Element input_element;

		/// <summary>
		/// These Has* flags are only ever set to true (by Control, DecideStartPoint and
		/// SystemFamilyControl) and are never reset, so they describe every line scanned by this
		/// instance.
		/// </summary>
		private bool HasTModule;

		private bool HasSystemFamily;

		private bool HasTransiston;

		private bool HasTransformer;

		private bool speciallegcontrol;

		private bool voltagedrop;

		/// <summary>
		/// Working copy of the line in walking order; the first entry is the start element, and
		/// SetCorrectValues writes every entry back to its element.
		/// </summary>
		private List<EditorElement> editorElementsList = new List<EditorElement>();

		/// <summary>
		/// T-module junctions whose branches are still to be walked; each entry's UsageCount is
		/// decremented by DecrementTModule and the entry is dropped when it reaches zero.
		/// </summary>
		private List<EditorElement> Tmodules = new List<EditorElement>();

		/// <summary>
		/// Order C, O, AO, AC matches the indexes handled by GetSpecialEditionValue, so both must
		/// change together.
		/// </summary>
		private string[] special_params = new string[] { "Special edition C", "Special edition O", "Special edition AO", "Special edition AC" };

		/// <summary>
		/// General_Voltage is the reference for the colour scale; Dropped_Voltage is the running
		/// value lowered element by element during a walk.
		/// </summary>
		private double General_Voltage = 400.0;

		private double Dropped_Voltage = 400.0;

		/// <summary>
		/// KX_amperes, R_values and X_values are parallel arrays of 14 entries; GetIndexesforAmpere
		/// copies the R and X at the index of a matching current.
		/// </summary>
		private int[] KX_amperes = new int[] { 550, 650, 800, 1000, 1250, 1350, 1600, 2000, 2500, 3200, 3600, 4000, 5000, 6300 };

		private double[] R_values = new double[14]
		{
			0.162, 0.137, 0.097, 0.071, 0.057, 0.05, 0.044, 0.033, 0.021, 0.019,
			0.016, 0.015, 0.01, 0.006
		};

		private double[] X_values = new double[14]
		{
			0.044, 0.034, 0.028, 0.023, 0.019, 0.016, 0.015, 0.01, 0.008, 0.007,
			0.006, 0.005, 0.004, 0.003
		};

		/// <summary>
		/// The starting R and X equal the table entries for 2000, and they keep the last matched
		/// pair between elements.
		/// </summary>
		private double R = 0.033;

		private double X = 0.01;

		private double cos_alpha = 0.95;

		private double sin_alpha = 0.31;

		/// <summary>
		/// Builds an editor with voltage-drop work off, so the voltage fields keep their 400
		/// default.
		/// </summary>
		public Editor(Document doc, Element element)
		{
			doc_Editor = doc;
			UnitType unitType = new UnitType(doc_Editor);
			unitfactor = unitType.UnitFactor;
			input_element = element;
		}

		/// <summary>
		/// Same as the first constructor, but it turns voltage-drop work on or off and starts both
		/// the reference and the running voltage at the given value.
		/// </summary>
		public Editor(Document doc, Element element, bool forvoltagedrop, double voltage)
		{
			doc_Editor = doc;
			UnitType unitType = new UnitType(doc_Editor);
			unitfactor = unitType.UnitFactor;
			input_element = element;
			voltagedrop = forvoltagedrop;
			General_Voltage = voltage;
			Dropped_Voltage = voltage;
		}

		/// <summary>
		/// The order matters: DecideStartPoint seeds editorElementsList with the start element, and
		/// the error check must run before ElectricalDirectionCorrection, which reads
		/// editorElementsList.First() and would fail on the empty list left when a system family is
		/// found.
		/// </summary>
		public void OrganiseDirections()
		{
			using (Transaction transaction = new Transaction(doc_Editor, "Organise Directions"))
			{
				transaction.Start();
				DecideStartPoint();
				string message = CheckForErrors();
				if (message != null)
				{
					ShowMessage(message);
					transaction.RollBack();
					return;
				}
				// Turning this on makes SetCorrectValues swap special-edition flags and custom leg
				// lengths for each element that has any flag set.
				speciallegcontrol = true;
				ElectricalDirectionCorrection();
				SpecialFlow();
				SetCorrectValues(transaction);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Returns the first problem found, with the system-family message taking precedence, or
		/// null when the line can be processed.
		/// </summary>
		private string CheckForErrors()
		{
			if (HasSystemFamily)
			{
				return Language.Query("Please Select a line which splitted by the VELVEREN Bubar PlugIn!") + Environment.NewLine;
			}
			if (HasTransiston)
			{
				return "Please check your line, there is a transition angle element on it!";
			}
			return null;
		}

		private void ShowMessage(string message)
		{
			LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
		}

		/// <summary>
		/// Rebuilds the electrical direction starting from the selected element itself, which must
		/// be a line end; unlike OrganiseDirections, it does not search for a transformer or panel
		/// to start from.
		/// </summary>
		public void SwitchElectricalDirection()
		{
			Transaction transaction = new Transaction(doc_Editor, "Reorganise Electrical Directions");
			transaction.Start();
			editorElementsList.Clear();
			List<EditorElement> list = new List<EditorElement>();
			AddEditorElementList(input_element, list);
			AddEditorElementList(input_element, editorElementsList);
			// An element with no empty connector is in the middle of the line, so it cannot serve
			// as the start.
			if (list.First().EmptyConnectorCount.Equals(0))
			{
				LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("You must select the first element!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
				transaction.RollBack();
				return;
			}
			// Scanning the whole connected line fills the HasTransformer, HasSystemFamily and
			// HasTransiston flags that the checks below read.
			Control(GetLineElements(doc_Editor.GetElement(list.First().ElementId)));
			try
			{
				// When the line holds a transformer, the walk must start at it; the empty catch
				// covers a start element that cannot be cast to FamilyInstance.
				if (!((FamilyInstance)doc_Editor.GetElement(editorElementsList.First().ElementId)).Symbol.FamilyName.Contains("Transformer") && HasTransformer)
				{
					LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Inside your Busbar Line, there is a Transformer Connection so Electrical Current Direction must start there !", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
					transaction.RollBack();
					rollback = true;
				}
			}
			catch
			{
			}
			if (!rollback && HasSystemFamily)
			{
				LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select a line which splitted by the VELVEREN Bubar PlugIn!") + Environment.NewLine, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
				transaction.RollBack();
				rollback = true;
			}
			if (!rollback && HasTransiston)
			{
				LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), "Please cehck your line, there is a transition angle element on it!", Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
				transaction.RollBack();
				rollback = true;
			}
			else if (!rollback)
			{
				ElectricalDirectionCorrection();
				SpecialFlow();
			}
			if (!rollback)
			{
				speciallegcontrol = true;
				SetCorrectValues(transaction);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Flips the neutral side of every element on the line without walking it or comparing
		/// neighbours: each NoutralValue toggles between 0 and 1, and each stored neutral direction
		/// is negated.
		/// </summary>
		public void SwitchNeutralDirection()
		{
			Transaction transaction = new Transaction(doc_Editor, "Reorganise Neutral Directions");
			transaction.Start();
			List<ElementId> input_elementId = GetLineElements(input_element);
			Control(input_elementId);
			if (HasSystemFamily || HasTransiston)
			{
				string message = (HasSystemFamily ? "Please Select a line which splitted by the VELVEREN Bubar PlugIn!" : "Please check your line, there is a transition angle element on it!");
				LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), message, Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
				transaction.RollBack();
				return;
			}
			foreach (ElementId item3 in input_elementId)
			{
				AddEditorElementList(doc_Editor.GetElement(item3), editorElementsList);
				EditorElement editorElement = editorElementsList.Last();
				// Any value other than 0 becomes 0, so a stored 2 would also end up as 0.
				editorElement.NoutralValue = ((editorElement.NoutralValue == 0) ? 1 : 0);
				editorElement.Element_Noutral_Directions = editorElement.Element_Noutral_Directions.Select((XYZ x) => x.Negate()).ToList();
			}
			SetCorrectValues(transaction);
			transaction.Commit();
		}

		/// <summary>
		/// The whole connected line as element ids, as returned by
		/// LineProps.GetAllConnectedElements.
		/// </summary>
		private List<ElementId> GetLineElements(Element element)
		{
			return LineProps.GetAllConnectedElements(element, true);
		}

		/// <summary>
		/// Sets the Has* flags for the given ids. If any element is not a family instance, it stops
		/// right after flagging HasSystemFamily, because the FamilyInstance cast below would fail
		/// on that element.
		/// </summary>
		private void Control(List<ElementId> elementIds)
		{
			if (SystemFamilyControl(elementIds))
			{
				return;
			}
			Element element = null;
			Element element2 = null;
			foreach (ElementId elementId in elementIds)
			{
				Element element3 = doc_Editor.GetElement(elementId);
				HasTModule |= LineProps.ElementIsTModule(element3);
				HasTransiston |= LineProps.ElementIsTransitionAngle(element3);
				string familyName = ((FamilyInstance)element3).Symbol.FamilyName;
				if (familyName.Contains("Transformer") && element == null)
				{
					element = element3;
					HasTransformer = true;
				}
				else if (familyName.Contains("Panel") && element2 == null)
				{
					element2 = element3;
				}
			}
		}

		/// <summary>
		/// Committing and then starting the same transaction again keeps the in-memory walk results
		/// fixed in the document before the parameter writes. The caller must still commit or roll
		/// back the restarted transaction.
		/// </summary>
		private void SetCorrectValues(Transaction transaction)
		{
			transaction.Commit();
			transaction.Start();
			for (int i = 0; i < editorElementsList.Count(); i++)
			{
				// Each parameter group sits in its own try block, so a missing or read-only
				// parameter on one element does not stop the others from being written.
				try
				{
					foreach (Parameter parameter2 in doc_Editor.GetElement(editorElementsList[i].ElementId).GetParameters("Electric current direction"))
					{
						if (parameter2.AsInteger().ToString().Length > 0)
						{
							parameter2.Set(editorElementsList[i].ElectricalVal);
						}
					}
				}
				catch (Exception)
				{
				}
				try
				{
					foreach (Parameter parameter4 in doc_Editor.GetElement(editorElementsList[i].ElementId).GetParameters("Neutral inside"))
					{
						if (parameter4.AsInteger().ToString().Length > 0)
						{
							parameter4.Set(editorElementsList[i].NoutralValue);
						}
					}
				}
				catch (Exception)
				{
				}
				try
				{
					foreach (Parameter parameter6 in doc_Editor.GetElement(editorElementsList[i].ElementId).GetParameters("Elbow current direction"))
					{
						if (parameter6.AsInteger().ToString().Length > 0)
						{
							parameter6.Set(editorElementsList[i].Elbow_ElectricalVal);
						}
					}
				}
				catch (Exception)
				{
				}
				try
				{
					foreach (Parameter parameter8 in doc_Editor.GetElement(editorElementsList[i].ElementId).GetParameters("Comments"))
					{
						parameter8.Set(editorElementsList[i].Comments);
					}
				}
				catch
				{
				}
				try
				{
					if (!editorElementsList[i].Color.Equals(null))
					{
						OverrideGraphicSettings overrideGraphicSettings = new OverrideGraphicSettings();
						overrideGraphicSettings.SetProjectionLineColor(editorElementsList[i].Color);
						doc_Editor.ActiveView.SetElementOverrides(editorElementsList[i].ElementId, overrideGraphicSettings);
					}
				}
				catch
				{
				}
				// Without voltage-drop work, the element's colour is reset through LineProps with
				// setdefault.
				if (!voltagedrop)
				{
					LineProps.SetElementColor(doc_Editor, doc_Editor.GetElement(editorElementsList[i].ElementId), null, setdefault: true);
				}
				if (!speciallegcontrol)
				{
					continue;
				}
				// The flags are listed in the order C, O, AO, AC; specialEditionCount is how many
				// of them are 1.
				List<int> specialEditionFlags = new List<int> { editorElementsList[i].Special_Edition_C, editorElementsList[i].Special_Edition_O, editorElementsList[i].Special_Edition_AO, editorElementsList[i].Special_Edition_AC };
				int specialEditionCount = specialEditionFlags.Count((int x) => x == 1);
				int specialEditionIndex = 0;
				Element element = doc_Editor.GetElement(editorElementsList[i].ElementId);
				if (specialEditionCount <= 0)
				{
					continue;
				}
				// With exactly one flag set, it moves to its partner: C becomes O, O becomes C, AO
				// becomes AC and AC becomes AO. For example, if only AO (index 2) is 1, then AC is
				// set to 1 and AO to 0.
				if (specialEditionCount.Equals(1))
				{
					for (int j = 0; j < specialEditionFlags.Count; j++)
					{
						if (specialEditionFlags[j].Equals(1))
						{
							specialEditionIndex = j;
							break;
						}
					}
					if (specialEditionIndex.Equals(0))
					{
						editorElementsList[i].Special_Edition_C = 0;
						editorElementsList[i].Special_Edition_O = 1;
					}
					else if (specialEditionIndex.Equals(1))
					{
						editorElementsList[i].Special_Edition_C = 1;
						editorElementsList[i].Special_Edition_O = 0;
					}
					else if (specialEditionIndex.Equals(2))
					{
						editorElementsList[i].Special_Edition_AC = 1;
						editorElementsList[i].Special_Edition_AO = 0;
					}
					else
					{
						editorElementsList[i].Special_Edition_AC = 0;
						editorElementsList[i].Special_Edition_AO = 1;
					}
					try
					{
						// The four values are written back in special_params order; an exception
						// on any parameter stops the remaining writes for this element.
						for (int k = 0; k < special_params.Count(); k++)
						{
							int specialEditionValue = GetSpecialEditionValue(k, editorElementsList[i]);
							foreach (Parameter parameter10 in element.GetParameters(special_params[k]))
							{
								parameter10.Set(specialEditionValue);
							}
						}
					}
					catch
					{
					}
					ChangeLegLengts(element);
				}
				else
				{
					ChangeLegLengts(element);
				}
			}
			// Needs at least one entry in editorElementsList, since it reads the first one.
			LineProps.MoveForwardAndBack(doc_Editor, doc_Editor.GetElement(editorElementsList[0].ElementId));
		}

		/// <summary>
		/// Swaps a pair of custom leg lengths. lastReadIndex ends at the last of the four names
		/// whose parameter could be read, and a name that cannot be read contributes 0.0.
		/// </summary>
		private void ChangeLegLengts(Element element)
		{
			string[] customLegParameterNames = new string[4] { "O custom", "C custom", "AO custom", "AC custom" };
			List<double> legLengths = new List<double>();
			int lastReadIndex = 0;
			for (int i = 0; i < customLegParameterNames.Length; i++)
			{
				try
				{
					double legLength = element.LookupParameter(customLegParameterNames[i]).AsDouble();
					legLengths.Add(legLength);
					lastReadIndex = i;
				}
				catch (Exception)
				{
					legLengths.Add(0.0);
				}
			}
			// If AO custom or AC custom was readable, those two are swapped; otherwise O and C are
			// swapped. For example, with O=100 and C=250 readable and both A parameters missing,
			// lastReadIndex is 1, so O becomes 250 and C becomes 100.
			if (lastReadIndex > 1)
			{
				element.LookupParameter(customLegParameterNames[2]).Set(legLengths[3]);
				element.LookupParameter(customLegParameterNames[3]).Set(legLengths[2]);
			}
			else
			{
				element.LookupParameter(customLegParameterNames[0]).Set(legLengths[1]);
				element.LookupParameter(customLegParameterNames[1]).Set(legLengths[0]);
			}
		}

		/// <summary>
		/// Maps an index in special_params order to the matching flag on the record; an index
		/// outside 0 to 3 gives 0.
		/// </summary>
		private int GetSpecialEditionValue(int index, EditorElement element)
		{
			switch (index)
			{
			case 0:
				return element.Special_Edition_C;
			case 1:
				return element.Special_Edition_O;
			case 2:
				return element.Special_Edition_AO;
			case 3:
				return element.Special_Edition_AC;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Picks the start of the walk: the first transformer in collection order, else the first
		/// panel, else the last element collected. It then makes that start the first entry of
		/// editorElementsList. With a non-family element on the line it does nothing, and the list
		/// stays empty.
		/// </summary>
		private void DecideStartPoint()
		{
			List<ElementId> input_element = GetLineElements(this.input_element);
			if (!SystemFamilyControl(input_element))
			{
				Element element = null;
				Element element2 = null;
				Element element3 = null;
				for (int i = 0; i < input_element.Count(); i++)
				{
					Element element4 = doc_Editor.GetElement(input_element[i]);
					if (LineProps.ElementIsTModule(element4))
					{
						HasTModule = true;
					}
					if (LineProps.ElementIsTransitionAngle(element4))
					{
						HasTransiston = true;
					}
					if (((FamilyInstance)element4).Symbol.FamilyName.Contains("Transformer") && element == null)
					{
						element = element4;
					}
					if (((FamilyInstance)element4).Symbol.FamilyName.Contains("Panel") && element2 == null)
					{
						element2 = element4;
					}
					// Tracks the last element seen so far, used as the fallback start when no
					// transformer or panel exists.
					element3 = element4;
				}
				if (element != null)
				{
					this.input_element = element;
					HasTransformer = true;
				}
				else if (element2 != null)
				{
					this.input_element = element2;
				}
				else
				{
					this.input_element = element3;
				}
				AddEditorElementList(this.input_element, editorElementsList);
			}
		}

		/// <summary>
		/// Aligns the start element's electrical direction with the line. The reference runs from
		/// its free connector to its last connector, and if no stored direction matches it, every
		/// stored direction is negated and ElectricalVal is toggled.
		/// </summary>
		private void ElectricalDirectionCorrection()
		{
			List<Connector> connectors = editorElementsList.First().Connectors;
			List<Connector> list = new List<Connector>();
			// Only the first unconnected connector is placed at the front; the rest keep their
			// order, so the reference direction points from the free end into the line.
			for (int i = 0; i < connectors.Count(); i++)
			{
				if (connectors[i].IsConnected.Equals(false))
				{
					list.Add(connectors[i]);
					break;
				}
			}
			for (int j = 0; j < connectors.Count(); j++)
			{
				if (!list.Contains(connectors[j]))
				{
					list.Add(connectors[j]);
				}
			}
			// A transformer start is left unchanged.
			if (!((FamilyInstance)doc_Editor.GetElement(editorElementsList.First().ElementId)).Symbol.FamilyName.Contains("Transformer"))
			{
				XYZ direction = LineProps.ModifyPoint(Line.CreateBound(list.First().Origin, list.Last().Origin).Direction);
				List<XYZ> element_Electrical_Directions = editorElementsList.First().Element_Electrical_Directions;
				bool flag = false;
				for (int k = 0; k < element_Electrical_Directions.Count(); k++)
				{
					// The match compares the text form of each XYZ, so both values must round the
					// same way, which is why ModifyPoint is applied to the reference first.
					if (element_Electrical_Directions[k].ToString().Equals(direction.ToString()))
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					for (int l = 0; l < editorElementsList.First().Element_Electrical_Directions.Count(); l++)
					{
						editorElementsList.First().Element_Electrical_Directions[l] = editorElementsList.First().Element_Electrical_Directions[l].Negate();
					}
					if (editorElementsList.First().ElectricalVal.Equals(0))
					{
						editorElementsList.First().ElectricalVal = 1;
					}
					else
					{
						editorElementsList.First().ElectricalVal = 0;
					}
				}
			}
		}

		/// <summary>
		/// Walks outward from the start element. Each newly reached element is appended to
		/// editorElementsList, aligned to its predecessor by DirectionCorrecter, and given its
		/// voltage-drop step. The list of visited ids grows inside the loops that iterate it, and
		/// that growth is what moves each walk forward.
		/// </summary>
		private void SpecialFlow()
		{
			List<ElementId> list = new List<ElementId>();
			LineProps.AddElementToList(list, editorElementsList.First().ElementId);
			Element element = doc_Editor.GetElement(editorElementsList.First().ElementId);
			// At this point the last entry is the start element, so its own drop is applied first.
			VoltageDrop(editorElementsList.Last());
			if (HasTModule)
			{
				// The first phase follows the single chain from the start until it reaches a
				// T-module, which is queued in Tmodules, or until no unvisited neighbour is left.
				for (int i = 0; i < list.Count(); i++)
				{
					try
					{
						if (LineProps.ElementIsTModule(doc_Editor.GetElement(list[i])))
						{
							AddEditorElementList(doc_Editor.GetElement(list[i]), Tmodules);
							break;
						}
						List<Element> list2 = LineProps.ConnectedElements(doc_Editor.GetElement(list[i]));
						element = null;
						for (int j = 0; j < list2.Count(); j++)
						{
							if (list2[j].Id != null && !list.Contains(list2[j].Id))
							{
								element = list2[j];
								break;
							}
						}
						if (element == null)
						{
							break;
						}
						list.Add(element.Id);
						AddEditorElementList(element, editorElementsList);
						DirectionCorrecter(list[list.Count() - 2], list[list.Count() - 1]);
						VoltageDrop(editorElementsList.Last());
					}
					catch (Exception ex)
					{
						LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
					}
				}
				// Each queued T-module then has its unvisited neighbours handled. A neighbouring
				// T-module is queued. A neighbour with an empty connector is a line end and is
				// only recorded. Any other neighbour starts a branch that is followed until the
				// next T-module or line end.
				for (int k = 0; k < Tmodules.Count(); k++)
				{
					EditorElement tmodule = Tmodules[k];
					List<Element> list3 = LineProps.ConnectedElements(doc_Editor.GetElement(tmodule.ElementId));
					for (int l = 0; l < list3.Count(); l++)
					{
						if (list.Contains(list3[l].Id))
						{
							continue;
						}
						if (LineProps.ElementIsTModule(doc_Editor.GetElement(list3[l].Id)))
						{
							// Passing k by reference lets DecrementTModule step it back when the
							// current module is removed, so the loop does not skip the next queued
							// module.
							DecrementTModule(Tmodules, tmodule, ref k);
							AddEditorElementList(list3[l], Tmodules);
							AddEditorElementList(list3[l], editorElementsList);
							LineProps.AddElementToList(list, list3[l].Id);
							VoltageDrop(editorElementsList.Last());
						}
						else if (LineProps.ElementsEmptyConnectors(doc_Editor.GetElement(list3[l].Id)).Count > 0)
						{
							DecrementTModule(Tmodules, tmodule, ref k);
							LineProps.AddElementToList(list, list3[l].Id);
							AddEditorElementList(list3[l], editorElementsList);
							VoltageDrop(editorElementsList.Last());
						}
						else
						{
							AddEditorElementList(list3[l], editorElementsList);
							DirectionCorrecter(tmodule.ElementId, list3[l].Id);
							LineProps.AddElementToList(list, list3[l].Id);
							// A branch starts from the junction's voltage, so the drop along one
							// branch does not carry into the next.
							Dropped_Voltage = tmodule.Voltage;
							VoltageDrop(editorElementsList.Last());
							List<Element> list4 = LineProps.ConnectedElements(list3[l]);
							// list4 grows as the neighbours of each visited piece are appended, so
							// this loop keeps walking along the branch until it meets a T-module
							// or a line end.
							for (int m = 0; m < list4.Count(); m++)
							{
								if (list.Contains(list4[m].Id))
								{
									continue;
								}
								if (LineProps.ElementIsTModule(doc_Editor.GetElement(list4[m].Id)))
								{
									AddEditorElementList(list4[m], Tmodules);
									AddEditorElementList(list4[m], editorElementsList);
									LineProps.AddElementToList(list, list4[m].Id);
									DecrementTModule(Tmodules, tmodule, ref k);
									DirectionCorrecter(editorElementsList[editorElementsList.Count() - 2].ElementId, editorElementsList[editorElementsList.Count() - 1].ElementId);
									VoltageDrop(editorElementsList.Last());
									break;
								}
								if (LineProps.ElementsEmptyConnectors(doc_Editor.GetElement(list4[m].Id)).Count > 0)
								{
									AddEditorElementList(list4[m], editorElementsList);
									LineProps.AddElementToList(list, list4[m].Id);
									DecrementTModule(Tmodules, tmodule, ref k);
									DirectionCorrecter(editorElementsList[editorElementsList.Count() - 2].ElementId, editorElementsList[editorElementsList.Count() - 1].ElementId);
									VoltageDrop(editorElementsList.Last());
									break;
								}
								List<Element> list5 = LineProps.ConnectedElements(list4[m]);
								for (int n = 0; n < list5.Count(); n++)
								{
									if (!list4.Contains(list5[n]))
									{
										list4.Add(list5[n]);
									}
								}
								LineProps.AddElementToList(list, doc_Editor.GetElement(list4[m].Id).Id);
								AddEditorElementList(doc_Editor.GetElement(list4[m].Id), editorElementsList);
								DirectionCorrecter(editorElementsList[editorElementsList.Count() - 2].ElementId, editorElementsList[editorElementsList.Count() - 1].ElementId);
								VoltageDrop(editorElementsList.Last());
							}
						}
					}
				}
			}
			else
			{
				// Without T-modules the line is a single chain. When no unvisited neighbour
				// remains, element2 stays null and the access throws; the catch swallows it, and
				// the loop ends because the list stopped growing.
				for (int num = 0; num < list.Count(); num++)
				{
					try
					{
						List<Element> list6 = LineProps.ConnectedElements(doc_Editor.GetElement(list[num]));
						Element element2 = null;
						for (int num2 = 0; num2 < list6.Count(); num2++)
						{
							if (list6[num2].Id != null && !list.Contains(list6[num2].Id))
							{
								element2 = list6[num2];
								break;
							}
						}
						list.Add(element2.Id);
						AddEditorElementList(element2, editorElementsList);
						DirectionCorrecter(list[list.Count() - 2], list[list.Count() - 1]);
						VoltageDrop(editorElementsList.Last());
					}
					catch
					{
					}
				}
			}
			// Regenerating lets the document reflect changes made during the walk before
			// parameters are written.
			doc_Editor.Regenerate();
		}

		/// <summary>
		/// Decrements the usage of the T-module at the given index; at zero it removes the module
		/// and steps the index back by one, so the caller's loop increment lands on the next
		/// module.
		/// </summary>
		private void UpdateTModuleCount(ref int index)
		{
			EditorElement editorElement = Tmodules[index];
			int usageCount = editorElement.UsageCount;
			editorElement.UsageCount = usageCount - 1;
			usageCount = Tmodules[index].UsageCount;
			if (usageCount.Equals(0))
			{
				Tmodules.RemoveAt(index);
				index--;
			}
		}

		/// <summary>
		/// Same bookkeeping as UpdateTModuleCount, but by reference. The index is only stepped back
		/// when the module was actually found and removed.
		/// </summary>
		private void DecrementTModule(List<EditorElement> modules, EditorElement module, ref int index)
		{
			module.UsageCount = module.UsageCount - 1;
			if (module.UsageCount.Equals(0) && modules.Remove(module))
			{
				index--;
			}
		}

		/// <summary>
		/// Snapshots an element's parameters, connectors and directions into an EditorElement and
		/// appends it unless the list already holds its id. Voltage is computed from the current
		/// Dropped_Voltage, R and X at the moment of the call.
		/// </summary>
		private void AddEditorElementList(Element element, List<EditorElement> customlist)
		{
			EditorElement editorElement = new EditorElement
			{
				Used = true,
				ElementId = element.Id,
				G_ProductTypeId = LineProps.GetParmeterValue<int>(doc_Editor, element, "G-ProductTypeId"),
				Special_Edition_O = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition O"),
				Special_Edition_C = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition C"),
				Special_Edition_AO = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition AO"),
				Special_Edition_AC = LineProps.GetParmeterValue<int>(doc_Editor, element, "Special edition AC"),
				NoutralValue = LineProps.GetParmeterValue<int>(doc_Editor, element, "Neutral inside"),
				ElectricalVal = LineProps.GetParmeterValue<int>(doc_Editor, element, "Electric current direction"),
				Voltage = Dropped_Voltage - Math.Round(Math.Sqrt(3.0) * GetLength(element) * element.LookupParameter("EL_NominalCurrent").AsDouble() * unitfactor * (R * cos_alpha + X * sin_alpha) * (1.0 / Math.Pow(10.0, 6.0)), 4),
				Comments = LineProps.GetParmeterValue<string>(doc_Editor, element, "Comments"),
				NominalCurrent = LineProps.GetParmeterValue<double>(doc_Editor, element, "EL_NominalCurrent"),
				Color = LineProps.GetElementColor(doc_Editor, element),
				Elbow_ElectricalVal = LineProps.GetParmeterValue<int>(doc_Editor, element, "Elbow current direction"),
				ConnectorCount = LineProps.ElementConnectors(element).Count(),
				EmptyConnectorCount = LineProps.ElementsEmptyConnectors(element).Count(),
				UsageCount = LineProps.CustomRound(LineProps.ElementConnectors(element).Count(), 2),
				Connectors = LineProps.ElementConnectors(element),
				Element_Noutral_Directions = LineProps.NoutralDirections(element),
				Element_Electrical_Directions = LineProps.ElectricalDirections(element)
			};
			try
			{
				// If the id is absent, SingleOrDefault returns null, the member access throws, and
				// the catch does the append. If the id is present once, nothing is added. More
				// than one match also throws and leads to an append.
				_ = customlist.SingleOrDefault((EditorElement p) => p.ElementId == editorElement.ElementId).ElementId.ToString().Length;
			}
			catch
			{
				LineProps.AddElementToList(customlist, editorElement);
			}
		}

		/// <summary>
		/// Makes element2 agree with element1, which comes before it in the walk. Both ids must
		/// already be in editorElementsList. Whenever a stored electrical or neutral direction of
		/// element2 shares no direction with element1, element2's value is toggled 0 to 1 (anything
		/// else to 0) and all of those directions are negated.
		/// </summary>
		private void DirectionCorrecter(ElementId element1, ElementId element2)
		{
			bool flag = false;
			int num = 0;
			List<EditorElement> list = new List<EditorElement>
			{
				editorElementsList.SingleOrDefault((EditorElement p) => p.ElementId == element1),
				editorElementsList.SingleOrDefault((EditorElement p) => p.ElementId == element2)
			};
			// The first of the pair with three connectors chooses the branch; a pair without one
			// uses the plain comparison at the end.
			for (int i = 0; i < list.Count(); i++)
			{
				if (list[i].ConnectorCount.Equals(3))
				{
					flag = true;
					num = i;
					break;
				}
			}
			if (flag)
			{
				// When element1 has three connectors, its reference is the midpoint of its
				// connectors other than Id 3, pointing toward element2's midpoint; element2's
				// electrical direction must contain that vector.
				if (num.Equals(0))
				{
					List<Connector> list2 = new List<Connector>();
					for (int j = 0; j < list[0].Connectors.Count(); j++)
					{
						if (!list[0].Connectors[j].Id.Equals(3))
						{
							list2.Add(list[0].Connectors[j]);
						}
					}
					XYZ direction = LineProps.ModifyPoint(Line.CreateBound((list2[0].Origin + list2[1].Origin) / 2.0, LineProps.MidPoint(doc_Editor.GetElement(list[1].ElementId))).Direction);
					bool flag2 = false;
					for (int k = 0; k < list[1].Element_Electrical_Directions.Count(); k++)
					{
						if (LineProps.DoesPointsEqual(direction, list[1].Element_Electrical_Directions[k]))
						{
							flag2 = true;
						}
					}
					if (!flag2)
					{
						if (list[1].ElectricalVal.Equals(0))
						{
							list[1].ElectricalVal = 1;
						}
						else
						{
							list[1].ElectricalVal = 0;
						}
						for (int l = 0; l < list[1].Element_Electrical_Directions.Count(); l++)
						{
							list[1].Element_Electrical_Directions[l] = list[1].Element_Electrical_Directions[l].Negate();
						}
					}
					list[1].Elbow_ElectricalVal = 0;
					flag2 = false;
					for (int m = 0; m < list[0].Element_Noutral_Directions.Count(); m++)
					{
						bool flag3 = false;
						for (int n = 0; n < list[1].Element_Noutral_Directions.Count(); n++)
						{
							if (LineProps.DoesPointsEqual(list[0].Element_Noutral_Directions[m], list[1].Element_Noutral_Directions[n]))
							{
								flag3 = true;
								flag2 = true;
								break;
							}
						}
						if (flag3)
						{
							break;
						}
					}
					if (flag2)
					{
						return;
					}
					if (list[1].NoutralValue.Equals(0))
					{
						list[1].NoutralValue = 1;
					}
					else
					{
						list[1].NoutralValue = 0;
					}
					for (int num2 = 0; num2 < list[1].Element_Noutral_Directions.Count(); num2++)
					{
						list[1].Element_Noutral_Directions[num2] = list[1].Element_Noutral_Directions[num2].Negate();
					}
				}
				else
				{
					// When element2 has three connectors and its connector Id 3 is the one Closest
					// reports as nearest to element1, the flow enters through that connector.
					// Element2 is then marked elbow-driven, and its electrical directions are
					// rebuilt from its origin to each of its other connectors.
					Closest closest = new Closest(doc_Editor, element1, element2);
					if (closest.Closest_Connectors()[1].Id.Equals(3))
					{
						list[1].Elbow_ElectricalVal = 1;
						list[1].ElectricalVal = 0;
						List<XYZ> list3 = new List<XYZ>();
						Transform transform = ((Instance)doc_Editor.GetElement(list[1].ElementId)).GetTransform();
						for (int num3 = 0; num3 < list[1].Connectors.Count(); num3++)
						{
							if (!list[1].Connectors[num3].Id.Equals(3))
							{
								list3.Add(Line.CreateBound(transform.Origin, list[1].Connectors[num3].Origin).Direction);
							}
						}
						list[1].Element_Electrical_Directions = list3;
						bool flag4 = false;
						for (int num4 = 0; num4 < list[0].Element_Noutral_Directions.Count(); num4++)
						{
							bool flag5 = false;
							for (int num5 = 0; num5 < list[1].Element_Noutral_Directions.Count(); num5++)
							{
								if (LineProps.DoesPointsEqual(list[0].Element_Noutral_Directions[num4], list[1].Element_Noutral_Directions[num5]))
								{
									flag5 = true;
									flag4 = true;
									break;
								}
							}
							if (flag5)
							{
								break;
							}
						}
						if (flag4)
						{
							return;
						}
						if (list[1].NoutralValue.Equals(0))
						{
							list[1].NoutralValue = 1;
						}
						else
						{
							list[1].NoutralValue = 0;
						}
						for (int num6 = 0; num6 < list[1].Element_Noutral_Directions.Count(); num6++)
						{
							list[1].Element_Noutral_Directions[num6] = list[1].Element_Noutral_Directions[num6].Negate();
						}
					}
					else
					{
						bool flag6 = false;
						for (int num7 = 0; num7 < list[0].Element_Electrical_Directions.Count(); num7++)
						{
							bool flag7 = false;
							for (int num8 = 0; num8 < list[1].Element_Electrical_Directions.Count(); num8++)
							{
								if (LineProps.DoesPointsEqual(list[0].Element_Electrical_Directions[num7], list[1].Element_Electrical_Directions[num8]))
								{
									flag7 = true;
									flag6 = true;
									break;
								}
							}
							if (flag7)
							{
								break;
							}
						}
						if (!flag6)
						{
							if (list[1].ElectricalVal.Equals(0))
							{
								list[1].ElectricalVal = 1;
							}
							else
							{
								list[1].ElectricalVal = 0;
							}
							for (int num9 = 0; num9 < list[1].Element_Electrical_Directions.Count(); num9++)
							{
								list[1].Element_Electrical_Directions[num9] = list[1].Element_Electrical_Directions[num9].Negate();
							}
						}
						list[1].Elbow_ElectricalVal = 0;
						flag6 = false;
						for (int num10 = 0; num10 < list[0].Element_Noutral_Directions.Count(); num10++)
						{
							bool flag8 = false;
							for (int num11 = 0; num11 < list[1].Element_Noutral_Directions.Count(); num11++)
							{
								if (LineProps.DoesPointsEqual(list[0].Element_Noutral_Directions[num10], list[1].Element_Noutral_Directions[num11]))
								{
									flag8 = true;
									flag6 = true;
									break;
								}
							}
							if (flag8)
							{
								break;
							}
						}
						if (flag6)
						{
							return;
						}
						if (list[1].NoutralValue.Equals(0))
						{
							list[1].NoutralValue = 1;
						}
						else
						{
							list[1].NoutralValue = 0;
						}
						for (int num12 = 0; num12 < list[1].Element_Noutral_Directions.Count(); num12++)
						{
							list[1].Element_Noutral_Directions[num12] = list[1].Element_Noutral_Directions[num12].Negate();
						}
					}
				}
				return;
			}
			{
				bool flag9 = false;
				for (int num13 = 0; num13 < list[0].Element_Electrical_Directions.Count(); num13++)
				{
					bool flag10 = false;
					for (int num14 = 0; num14 < list[1].Element_Electrical_Directions.Count(); num14++)
					{
						if (LineProps.DoesPointsEqual(list[0].Element_Electrical_Directions[num13], list[1].Element_Electrical_Directions[num14]))
						{
							flag10 = true;
							flag9 = true;
							break;
						}
					}
					if (flag10)
					{
						break;
					}
				}
				if (!flag9)
				{
					if (list[1].ElectricalVal.Equals(0))
					{
						list[1].ElectricalVal = 1;
					}
					else
					{
						list[1].ElectricalVal = 0;
					}
					for (int num15 = 0; num15 < list[1].Element_Electrical_Directions.Count(); num15++)
					{
						list[1].Element_Electrical_Directions[num15] = list[1].Element_Electrical_Directions[num15].Negate();
					}
				}
				flag9 = false;
				for (int num16 = 0; num16 < list[0].Element_Noutral_Directions.Count(); num16++)
				{
					bool flag11 = false;
					for (int num17 = 0; num17 < list[1].Element_Noutral_Directions.Count(); num17++)
					{
						if (LineProps.DoesPointsEqual(list[0].Element_Noutral_Directions[num16], list[1].Element_Noutral_Directions[num17]))
						{
							flag11 = true;
							flag9 = true;
							break;
						}
					}
					if (flag11)
					{
						break;
					}
				}
				if (!flag9)
				{
					if (list[1].NoutralValue.Equals(0))
					{
						list[1].NoutralValue = 1;
					}
					else
					{
						list[1].NoutralValue = 0;
					}
					for (int num18 = 0; num18 < list[1].Element_Noutral_Directions.Count(); num18++)
					{
						list[1].Element_Noutral_Directions[num18] = list[1].Element_Noutral_Directions[num18].Negate();
					}
				}
				return;
			}
		}

		/// <summary>
		/// Depth-first walk from startId that appends each reached element to the given list
		/// through AddEditorElementList.
		/// </summary>
		public void TraverseNetwork(ElementId startId, List<EditorElement> editorElementsList)
		{
			HashSet<ElementId> visited = new HashSet<ElementId>();
			TraverseRecursive(startId, ElementId.InvalidElementId, visited, editorElementsList);
		}

		private void TraverseRecursive(ElementId currentId, ElementId fromId, HashSet<ElementId> visited, List<EditorElement> editorElementsList)
		{
			visited.Add(currentId);
			Element element = doc_Editor.GetElement(currentId);
			AddEditorElementList(element, editorElementsList);
			// Neighbours are filtered against visited before any recursion, so an element reached
			// through an earlier branch can be entered again. AddEditorElementList's id check
			// keeps it from being listed twice.
			List<ElementId> unvisitedNeighbourIds = LineProps.ConnectedElements(element).Select((Element e) => e.Id).Where((ElementId id) => !visited.Contains(id))
				.ToList();
			if (LineProps.ElementIsTModule(element) && fromId != ElementId.InvalidElementId)
			{
				List<ElementId> firstNeighbourIds = unvisitedNeighbourIds.Take(1).ToList();
				List<ElementId> otherNeighbourIds = unvisitedNeighbourIds.Skip(1).ToList();
				{
					foreach (ElementId item in firstNeighbourIds)
					{
						TraverseRecursive(item, currentId, visited, editorElementsList);
					}
					foreach (ElementId item3 in otherNeighbourIds)
					{
						TraverseRecursive(item3, currentId, visited, editorElementsList);
					}
					return;
				}
			}
			foreach (ElementId item2 in unvisitedNeighbourIds)
			{
				TraverseRecursive(item2, currentId, visited, editorElementsList);
			}
		}

		/// <summary>
		/// Returns the line's elements in walk order from startElement. HasTModule is not computed
		/// here; it holds whatever earlier calls on this instance set, and it chooses between the
		/// T-module walk and a second plain traversal. Both paths add onto the list already filled
		/// by TraverseNetwork, and duplicates are skipped.
		/// </summary>
		public List<Element> GetElementsRegardingToFirstElement(Element startElement)
		{
			List<EditorElement> list = new List<EditorElement>();
			List<EditorElement> list2 = new List<EditorElement>();
			List<ElementId> list3 = new List<ElementId> { startElement.Id };
			Element element = startElement;
			TraverseNetwork(startElement.Id, list);
			if (HasTModule)
			{
				for (int i = 0; i < list3.Count; i++)
				{
					try
					{
						if (LineProps.ElementIsTModule(doc_Editor.GetElement(list3[i])))
						{
							AddEditorElementList(doc_Editor.GetElement(list3[i]), list2);
							break;
						}
						element = null;
						foreach (Element item in LineProps.ConnectedElements(doc_Editor.GetElement(list3[i])))
						{
							if (!list3.Contains(item.Id))
							{
								element = item;
								break;
							}
						}
						if (element == null)
						{
							break;
						}
						list3.Add(element.Id);
						AddEditorElementList(element, list);
					}
					catch (Exception ex)
					{
						LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
					}
				}
				for (int j = 0; j < list2.Count(); j++)
				{
					EditorElement tmodule = list2[j];
					foreach (Element item2 in LineProps.ConnectedElements(doc_Editor.GetElement(tmodule.ElementId)))
					{
						if (list3.Contains(item2.Id))
						{
							continue;
						}
						if (LineProps.ElementIsTModule(doc_Editor.GetElement(item2.Id)))
						{
							DecrementTModule(list2, tmodule, ref j);
							AddEditorElementList(item2, list2);
							AddEditorElementList(item2, list);
							list3.Add(item2.Id);
						}
						else if (LineProps.ElementsEmptyConnectors(doc_Editor.GetElement(item2.Id)).Count > 0)
						{
							DecrementTModule(list2, tmodule, ref j);
							list3.Add(item2.Id);
							AddEditorElementList(item2, list);
						}
						else
						{
							AddEditorElementList(item2, list);
							list3.Add(item2.Id);
							List<Element> list4 = LineProps.ConnectedElements(item2);
							foreach (Element item3 in list4)
							{
								if (!list3.Contains(item3.Id))
								{
									if (LineProps.ElementIsTModule(doc_Editor.GetElement(item3.Id)))
									{
										AddEditorElementList(item3, list2);
										AddEditorElementList(item3, list);
										list3.Add(item3.Id);
										DecrementTModule(list2, tmodule, ref j);
										break;
									}
									if (LineProps.ElementsEmptyConnectors(doc_Editor.GetElement(item3.Id)).Count > 0)
									{
										AddEditorElementList(item3, list);
										list3.Add(item3.Id);
										DecrementTModule(list2, tmodule, ref j);
										break;
									}
									foreach (Element item4 in LineProps.ConnectedElements(item3))
									{
										if (!list4.Contains(item4))
										{
											list4.Add(item4);
										}
									}
									list3.Add(doc_Editor.GetElement(item3.Id).Id);
									AddEditorElementList(doc_Editor.GetElement(item3.Id), list);
								}
							}
						}
					}
				}
			}
			else
			{
				TraverseNetwork(startElement.Id, list);
			}
			return list.Select((EditorElement e) => doc_Editor.GetElement(e.ElementId)).ToList();
		}

		/// <summary>
		/// Returns true and sets HasSystemFamily as soon as one id resolves to an element that
		/// IsSystemFamily reports.
		/// </summary>
		private bool SystemFamilyControl(List<ElementId> elementIds)
		{
			bool result = false;
			for (int i = 0; i < elementIds.Count(); i++)
			{
				if (IsSystemFamily(doc_Editor.GetElement(elementIds[i])))
				{
					HasSystemFamily = true;
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Does nothing unless voltage-drop work is on. A three-connector element takes its
		/// precomputed Voltage as the new running value. Any other element has R and X looked up
		/// for its current, and its own drop subtracted. Both cases write a comment and colour for
		/// the element.
		/// </summary>
		private void VoltageDrop(EditorElement editorElement)
		{
			if (voltagedrop)
			{
				if (editorElement.ConnectorCount.Equals(3))
				{
					Dropped_Voltage = editorElement.Voltage;
					editorElement.Comments = "Voltage Dropped Value For 400 V :" + Math.Round(Dropped_Voltage, 4);
					editorElement.Color = GetColorForVoltageDrop(Dropped_Voltage);
					return;
				}
				GetIndexesforAmpere(editorElement.NominalCurrent * unitfactor);
				// Drop = √3 × length in mm × current × (R·cos_alpha + X·sin_alpha) / 10^6, rounded
				// to 4 places. For example, 914.4 mm at 2000 with R=0.033 and X=0.01 gives √3 ×
				// 914.4 × 2000 × 0.03445 / 10^6 ≈ 0.1091.
				double num = Math.Round(Math.Sqrt(3.0) * GetLength(doc_Editor.GetElement(editorElement.ElementId)) * (doc_Editor.GetElement(editorElement.ElementId).LookupParameter("EL_NominalCurrent").AsDouble() * unitfactor) * (R * cos_alpha + X * sin_alpha) * (1.0 / Math.Pow(10.0, 6.0)), 4);
				Dropped_Voltage -= num;
				editorElement.Comments = "Voltage Dropped Value For 400 V :" + Math.Round(Dropped_Voltage, 4);
				editorElement.Color = GetColorForVoltageDrop(Dropped_Voltage);
			}
		}

		/// <summary>
		/// Any element whose runtime type is not named exactly FamilyInstance counts as a system
		/// family.
		/// </summary>
		private bool IsSystemFamily(Element element)
		{
			if (!element.GetType().Name.Equals("FamilyInstance"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The bucket is taken from the Dropped_Voltage field relative to General_Voltage, with one
		/// step for every 0.125 % of drop. At 400 V, 396 V gives (1 − 0.99) / 0.00125 ≈ 8, so case
		/// 8. Buckets of 40 and above, or of −1 and below, fall to the default.
		/// </summary>
		private Autodesk.Revit.DB.Color GetColorForVoltageDrop(double Voltage)
		{
			switch ((int)((1.0 - Dropped_Voltage / General_Voltage) / 0.00125))
			{
			case 0:
				return new Autodesk.Revit.DB.Color(31, 252, 124);
			case 1:
				return new Autodesk.Revit.DB.Color(59, 248, 114);
			case 2:
				return new Autodesk.Revit.DB.Color(77, 244, 103);
			case 3:
				return new Autodesk.Revit.DB.Color(90, 240, 93);
			case 4:
				return new Autodesk.Revit.DB.Color(102, 237, 82);
			case 5:
				return new Autodesk.Revit.DB.Color(112, 233, 72);
			case 6:
				return new Autodesk.Revit.DB.Color(120, 228, 61);
			case 7:
				return new Autodesk.Revit.DB.Color(128, 224, 49);
			case 8:
				return new Autodesk.Revit.DB.Color(136, 220, 35);
			case 9:
				return new Autodesk.Revit.DB.Color(143, 216, 17);
			case 10:
				return new Autodesk.Revit.DB.Color(149, 212, 0);
			case 11:
				return new Autodesk.Revit.DB.Color(155, 207, 0);
			case 12:
				return new Autodesk.Revit.DB.Color(161, 203, 0);
			case 13:
				return new Autodesk.Revit.DB.Color(166, 198, 0);
			case 14:
				return new Autodesk.Revit.DB.Color(171, 194, 0);
			case 15:
				return new Autodesk.Revit.DB.Color(176, 189, 0);
			case 16:
				return new Autodesk.Revit.DB.Color(181, 184, 0);
			case 17:
				return new Autodesk.Revit.DB.Color(186, 180, 0);
			case 18:
				return new Autodesk.Revit.DB.Color(190, 175, 0);
			case 19:
				return new Autodesk.Revit.DB.Color(194, 170, 0);
			case 20:
				return new Autodesk.Revit.DB.Color(198, 165, 0);
			case 21:
				return new Autodesk.Revit.DB.Color(202, 160, 0);
			case 22:
				return new Autodesk.Revit.DB.Color(205, 154, 0);
			case 23:
				return new Autodesk.Revit.DB.Color(209, 149, 0);
			case 24:
				return new Autodesk.Revit.DB.Color(212, 143, 0);
			case 25:
				return new Autodesk.Revit.DB.Color(215, 138, 0);
			case 26:
				return new Autodesk.Revit.DB.Color(218, 132, 0);
			case 27:
				return new Autodesk.Revit.DB.Color(221, 126, 0);
			case 28:
				return new Autodesk.Revit.DB.Color(223, 120, 0);
			case 29:
				return new Autodesk.Revit.DB.Color(225, 114, 0);
			case 30:
				return new Autodesk.Revit.DB.Color(227, 107, 0);
			case 31:
				return new Autodesk.Revit.DB.Color(229, 101, 0);
			case 32:
				return new Autodesk.Revit.DB.Color(231, 94, 0);
			case 33:
				return new Autodesk.Revit.DB.Color(232, 86, 0);
			case 34:
				return new Autodesk.Revit.DB.Color(234, 79, 0);
			case 35:
				return new Autodesk.Revit.DB.Color(234, 70, 0);
			case 36:
				return new Autodesk.Revit.DB.Color(235, 62, 0);
			case 37:
				return new Autodesk.Revit.DB.Color(236, 52, 5);
			case 38:
				return new Autodesk.Revit.DB.Color(236, 40, 16);
			case 39:
				return new Autodesk.Revit.DB.Color(236, 24, 24);
			default:
				return new Autodesk.Revit.DB.Color(236, 30, 30);
			}
		}

		/// <summary>
		/// The current is matched by text, so 2000.0 matches "2000" but 2000.5 matches nothing.
		/// With no match, R and X keep the values from the last match.
		/// </summary>
		private void GetIndexesforAmpere(double Ampere)
		{
			for (int i = 0; i < KX_amperes.Count(); i++)
			{
				if (Ampere.ToString().Equals(KX_amperes[i].ToString()))
				{
					R = R_values[i];
					X = X_values[i];
					break;
				}
			}
		}

		/// <summary>
		/// Returns 0.0 when the element is not an Instance or its connectors cannot be read, which
		/// makes that element's drop zero.
		/// </summary>
		private double GetLength(Element selectedElement)
		{
			try
			{
				Transform transform = ((Instance)selectedElement).GetTransform();
				ConnectorSet connectors = Helper.GetConnectors(selectedElement);
				List<Connector> list = new List<Connector>();
				foreach (Connector item in connectors)
				{
					list.Add(item);
				}
				return CalculateLenght(transform.Origin, list);
			}
			catch (Exception)
			{
			}
			return 0.0;
		}

		/// <summary>
		/// Sums the straight distance from the instance origin to each connector and converts
		/// Revit's internal feet to millimetres (×304.8), rounded to 2 places. For example,
		/// connectors 1.5 ft on each side of the origin give 3 ft, which is 914.4 mm.
		/// </summary>
		private static double CalculateLenght(XYZ Location, List<Connector> connectors)
		{
			double num = 0.0;
			foreach (Connector connector in connectors)
			{
				num += Math.Sqrt(Math.Pow(connector.Origin.X - Location.X, 2.0) + Math.Pow(connector.Origin.Y - Location.Y, 2.0) + Math.Pow(connector.Origin.Z - Location.Z, 2.0));
			}
			return Math.Round(num * 304.8, 2);
		}
	}
}
