/*
 * Runs as an external event handler that asks a web service which family and type belong to the
 * clicked button and main group, loads that type, and starts Revit's interactive placement of it.
 * During placement, a DocumentChanged handler collects each new instance of that family. When the
 * monitored command ends, the handler is detached and all collected instances get line parameters
 * copied from ReducerLineProperties in one transaction. Execute must run first, because it sets
 * _familySymbol, which StartChange compares against, and doc, which set_parameters reads.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2025.UserForms
{
public class ExHandlerReducer : IExternalEventHandler
{
	private string family_name = string.Empty;
	
	private string family_symbol_name = string.Empty;
	
	private readonly List<ElementId> _addedElementIds = new List<ElementId>();
	
	private List<FamilyInstance> familyInstances = new List<FamilyInstance>();

	private FamilySymbol _familySymbol;

	private static double width = 9.84251968503937;
	
	public static Document doc;
	
	public void Execute(UIApplication ap)
	{
		doc = ap.ActiveUIDocument.Document;

		try
		{
			string url = Helper.Sorgu("https://plugin-service.example/busbar/structures/plugin/busbar_plugin_singular_element_insert.php", "key=YOUR_API_KEY&button_name=" + Language.Query(InterfaceItems.ClickedButtonsName.Replace(Environment.NewLine, " "), 0) + "&main_group=" + App.selectedproduct);
			// If the "Insertion" array has several entries, each overwrites the names, so the last
			// entry decides the family and type; an empty array leaves the previous names in
			// place.
			foreach (JToken item in (JObject.Parse(url))["Insertion"])
			{
				family_name = item["product_name"].ToString();
				family_symbol_name = item["product_symbol_name"].ToString();
			}
			// The handler is attached before placement is requested so that every instance the
			// user places is seen.
			ReducerLineProperties.reducercommanddata.Application.Application.DocumentChanged += StartChange;
			_familySymbol = Helper.InsertElement(ReducerLineProperties.reducercommanddata, family_name, family_symbol_name);
			// This only posts the placement request; Revit runs it after Execute returns, so the
			// instances arrive later through StartChange.
			ReducerLineProperties.reducercommanddata.Application.ActiveUIDocument.PostRequestForElementTypePlacement(_familySymbol);
			RevitCommandEndedMonitor revitCommandEndedMonitor = new RevitCommandEndedMonitor(ap);
			// EndChange fires when the monitor reports the command's end, which is after the user
			// finishes placing.
			revitCommandEndedMonitor.CommandEnded += EndChange;
		}
		catch (Exception ex)
		{
			LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
		}
	}
	
	public void StartChange(object sender, DocumentChangedEventArgs e)
	{
		try
		{
			ICollection<ElementId> addedElementIds = e.GetAddedElementIds();
			foreach (ElementId item in addedElementIds)
			{
				Element element = ReducerLineProperties.reducercommanddata.Application.ActiveUIDocument.Document.GetElement(item);
				// Matching is by family name, not type, so any type of the same family that is
				// added during placement is collected.
				if (element.GetType().Name.Equals("FamilyInstance") && ((FamilyInstance)element).Symbol.FamilyName == _familySymbol.FamilyName)
				{
					// The list is only appended to here; EndChange reads it without clearing it.
					familyInstances.Add(element as FamilyInstance);
				}
			}
		}
		catch (Exception)
		{
		}
	}
	
	public void EndChange(object sender, EventArgs eventArgs)
	{
		// Detaching first stops the parameter writes below from feeding new DocumentChanged events
		// into the list.
		ReducerLineProperties.reducercommanddata.Application.Application.DocumentChanged -= StartChange;
		using (Transaction transaction = new Transaction(ReducerLineProperties.reducercommanddata.Application.ActiveUIDocument.Document, "Finish Line"))
		{
			transaction.Start();
			// Every collected instance is written inside the single "Finish Line" transaction, so
			// the whole batch commits or undoes as one step.
			for (int i = 0; i < familyInstances.Count(); i++)
			{
				Element instance = familyInstances[i];
				set_parameters(instance);
			}
			transaction.Commit();
		}
	}
	
	/// <summary>
	/// Rotates the element about the line between its connector with Id 1 and another connector, by
	/// Math.PI / deger radians; deger 2 gives 90° and deger 4 gives 45°. With more than two
	/// connectors, the last non-1 connector found sets the axis end, and a connector with Id 1 plus
	/// one other are required.
	/// </summary>
	public void RotateColumn(Document document, Element element, double deger)
	{
		ConnectorSet connectors = Helper.GetConnectors(element);
		Connector[] arry = new Connector[2];
		foreach (Connector item in connectors)
		{
			if (item.Id == 1)
			{
				arry[0] = item;
			}
			else
			{
				arry[1] = item;
			}
		}
		Line axis = Line.CreateBound(arry[0].Origin, arry[1].Origin);
		ElementTransformUtils.RotateElement(document, element.Id, axis, Math.PI / deger);
	}
	
	/// <summary>
	/// Same rotation, but the axis comes from the duct's connectors while the separate instance is
	/// the element rotated.
	/// </summary>
	public void RotateColumn(Document document, Element instance, Element duct, double deger)
	{
		ConnectorSet connectors = Helper.GetConnectors(duct);
		Connector[] arry = new Connector[2];
		foreach (Connector item in connectors)
		{
			if (item.Id == 1)
			{
				arry[0] = item;
			}
			else
			{
				arry[1] = item;
			}
		}
		Line axis = Line.CreateBound(arry[0].Origin, arry[1].Origin);
		ElementTransformUtils.RotateElement(document, instance.Id, axis, Math.PI / deger);
	}
	
	/// <summary>
	/// Each parameter is set in its own try, so a parameter the family lacks (LookupParameter gives
	/// null) or a value that fails to convert skips only that parameter and the rest are still
	/// written.
	/// </summary>
	private void set_parameters(Element instance)
	{
		UnitType unittype = new UnitType(doc);
		try
		{
			instance.LookupParameter("Line Name").Set(ReducerLineProperties.LineName.ToString());
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("EL_LineName").Set(ReducerLineProperties.LineName.ToString());
		}
		catch (Exception)
		{
		}
		try
		{
			// The nominal current is copied as a raw double from the sample element's parameter,
			// with no unit conversion.
			instance.LookupParameter("EL_NominalCurrent").Set(ReducerLineProperties.sample_element.LookupParameter("EL_NominalCurrent").AsDouble());
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("EL_BarCount").Set(ReducerLineProperties.ProductConfuguration);
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("EL_BusbarMaterial").Set(ReducerLineProperties.ProductMaterial);
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("EL_IPRate").Set(ReducerLineProperties.ProductDegree);
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("EL_NominalCurrentCode").Set(ReducerLineProperties.ProductBusbarCode);
		}
		catch (Exception)
		{
		}
		try
		{
			// The output current chosen in the form is a string; it is parsed and divided by
			// UnitFactor before storing.
			instance.LookupParameter("NominalCurrent_Output").Set(Convert.ToDouble(ReducerLineProperties.Product_Output_Amper) / unittype.UnitFactor);
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("NominalCurrentCode_Output").Set(Convert.ToInt32(ReducerLineProperties.Product_Output_Code));
		}
		catch (Exception)
		{
		}
		try
		{
			instance.LookupParameter("LineId").Set(ReducerLineProperties.LineId);
		}
		catch (Exception)
		{
		}
	}
	
	public string GetName()
	{
		return "Form1";
	}
}
}
