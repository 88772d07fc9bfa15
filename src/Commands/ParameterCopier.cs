/*
 * Writes parameter values from one Revit family instance onto another and applies the product
 * chosen in the form. CopyAndSetParameters first gathers element1's parameters whose names the
 * lookup JSON marks usable. It then appends configuration entries built from
 * ProductFormSelectedValues and the specification JSON, and writes the whole list onto element2 in
 * that order, so later entries overwrite earlier ones with the same name. The new width and height
 * are swapped when element1's current width lies nearer the old product's second dimension. If the
 * two elements' Ref values then differ, width and height on element2 are exchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Newtonsoft.Json.Linq;
using Busbar_2025.Forms;

#nullable disable
namespace Busbar_2025.Commands
{
  public class ParameterCopier
  {
    private Document doc;
    /// <summary>
    /// Source instance that is read; element2 is the target that is written.
    /// </summary>
    private Element element1;
    private Element element2;
    /// <summary>
    /// Its UnitFactor converts between Revit's internal values and the units in the product tables:
    /// internal values are multiplied by it and table values divided by it.
    /// </summary>
    private UnitType unitType;
    /// <summary>
    /// Write list shared by the steps of CopyAndSetParameters. It is never cleared, so a second
    /// call on the same instance appends every entry again.
    /// </summary>
    private List<ParameterStructure> usuableParameters = new List<ParameterStructure>();
    private string newGuid = string.Empty;
    public ParameterCopier(Document doc, Element element1, Element element2)
    {
      this.doc = doc;
      this.element1 = element1;
      this.element2 = element2;
      // Runs on every construction, before any JSON table below is read.
      ImportantJsons.GetInformations();
      this.unitType = new UnitType(doc);
      this.newGuid = Guid.NewGuid().ToString();
    }

    /// <summary>
    /// Keeps each of element1's parameters whose name CanParameterUsuable accepts, in element1's
    /// order.
    /// </summary>
    private void FilteringLookupParametersByDBInformations()
    {
      ParameterManager parameterManager = new ParameterManager(this.element1);
      List<ParameterStructure> parameterAndValues = parameterManager.GetElementParameterAndValues();
      for (int index = 0; index < parameterAndValues.Count<ParameterStructure>(); ++index)
      {
        if (this.CanParameterUsuable(parameterAndValues[index].Name))
          this.usuableParameters.Add(parameterAndValues[index]);
      }
    }

    /// <summary>
    /// Linear scan of the lookup JSON. A name counts only if some entry with that exact,
    /// case-sensitive name has "usuable" equal to the text "1". An entry with another value does
    /// not block a later "1" entry for the same name, and no match returns false.
    /// </summary>
    private bool CanParameterUsuable(string parameterName)
    {
      bool flag = false;
      foreach (JToken jtoken in (IEnumerable<JToken>) ImportantJsons.important_lookupparameters["Busbar_PlugIn_Important_LookupParameters"])
      {
        // Every entry needs both keys: a missing key yields a null token, and ToString then
        // throws.
        if (jtoken[(object) "usuable"].ToString() == "1" && jtoken[(object) "name"].ToString() == parameterName)
        {
          flag = true;
          break;
        }
      }
      return flag;
    }

    public void CopyAndSetParameters()
    {
      // Any other kind of element returns at once, with nothing written and no regeneration.
      if (!(this.element1 is FamilyInstance))
        return;
      // The copied values must be added before the configuration entries. That way D_Width,
      // D_Height and the EL_ values from the form overwrite element1's values when both are
      // written.
      this.FilteringLookupParametersByDBInformations();
      this.SetNewBusbarConfigurationParameters();
      for (int index = 0; index < this.usuableParameters.Count<ParameterStructure>(); ++index)
      {
        // LookupParameter returns null when element2 lacks the name. The HasValue call then
        // throws, and the empty catch skips that entry, as it does for any failing Set.
        Parameter parameter = this.element2.LookupParameter(this.usuableParameters[index].Name);
        object obj = this.usuableParameters[index].Value;
        try
        {
          // Parameters that exist but hold no value are left untouched. The boxed type of the
          // stored value picks the Set overload; values of other types, including null, are
          // ignored.
          if (parameter.HasValue)
          {
            if (obj is string)
              parameter.Set((string) obj);
            else if (this.usuableParameters[index].Value is double)
              parameter.Set((double) obj);
            else if (obj is int)
              parameter.Set((int) obj);
            else if (obj is ElementId)
              parameter.Set((ElementId) obj);
          }
        }
        catch
        {
        }
      }
      // Regenerates so that the element2 state read by RefControl reflects the values just set.
      this.doc.Regenerate();
      // Runs when either element lacks Ref or their Ref texts differ.
      if (!this.RefControl(this.element1, this.element2))
      {
        try
        {
          // FirstOrDefault finds element1's own D_Width and D_Height when the lookup table lets
          // them through, and otherwise the configured ones. Element2 then gets the height as its
          // width and the width as its height. A missing entry throws, and the catch leaves the
          // sizes as they were set.
          ParameterStructure parameterStructure1 = this.usuableParameters.FirstOrDefault<ParameterStructure>((Func<ParameterStructure, bool>) (x => x.Name.Equals("D_Width")));
          ParameterStructure parameterStructure2 = this.usuableParameters.FirstOrDefault<ParameterStructure>((Func<ParameterStructure, bool>) (x => x.Name.Equals("D_Height")));
          this.element2.LookupParameter(parameterStructure1.Name).Set((double) parameterStructure2.Value);
          this.element2.LookupParameter(parameterStructure2.Name).Set((double) parameterStructure1.Value);
        }
        catch
        {
        }
      }
      // Regenerates again so the exchange takes effect in the model.
      this.doc.Regenerate();
    }

    /// <summary>
    /// Appends seven configuration entries after the copied ones. Example: an old product row
    /// "100-200" gives [100, 200]. With element1's width at 200 after scaling, |100-200| &gt;
    /// |200-200|, so crossSet is true. A new spec of "120-250" then becomes D_Width 250 and
    /// D_Height 120, each divided by UnitFactor.
    /// </summary>
    private void SetNewBusbarConfigurationParameters()
    {
      List<double> widthAndHeightAsDouble1 = this.ProductsWidthAndHeightAsDouble(this.element1);
      List<double> widthAndHeightAsDouble2 = this.GetWidthAndHeightAsDouble(this.element1);
      List<double> dbProductsWidthAndHeight = this.GetDBProductsWidthAndHeightAsDouble(this.element2);
      // With no specification entry for the form's selection, no configuration entries are added,
      // so only element1's copied values are written.
      if (dbProductsWidthAndHeight.Count == 0)
        return;
      List<double> from = widthAndHeightAsDouble1;
      List<double> valuesFromElement = widthAndHeightAsDouble2;
      bool crossSet = this.IsWidthLargerThanHeight(from, valuesFromElement);
      List<double> values = this.OrganiseWidthHeihtParameterIndexes(dbProductsWidthAndHeight, crossSet, this.element2);
      foreach (ParameterStructure parameterStructure in new List<ParameterStructure>()
      {
        new ParameterStructure()
        {
          // Divided by UnitFactor to turn the form's current into an internal value, the inverse
          // of the multiplication in ProductsWidthAndHeightAsDouble. The boxed double or int type
          // of each Value chooses the Set overload later.
          Name = "EL_NominalCurrent",
          StorageType = StorageType.Double,
          Value = (object) (ProductFormSelectedValues.ProductAmper / this.unitType.UnitFactor)
        },
        new ParameterStructure()
        {
          Name = "EL_BarCount",
          StorageType = StorageType.Integer,
          Value = (object) ProductFormSelectedValues.ProductConfuguration
        },
        new ParameterStructure()
        {
          Name = "EL_BusbarMaterial",
          StorageType = StorageType.Integer,
          Value = (object) ProductFormSelectedValues.ProductMaterial
        },
        new ParameterStructure()
        {
          Name = "EL_IPRate",
          StorageType = StorageType.Integer,
          Value = (object) ProductFormSelectedValues.ProductDegree
        },
        new ParameterStructure()
        {
          Name = "EL_NominalCurrentCode",
          StorageType = StorageType.Integer,
          Value = (object) ProductFormSelectedValues.ProductBusbarCode
        },
        new ParameterStructure()
        {
          Name = "D_Width",
          StorageType = StorageType.Double,
          Value = (object) values.First<double>()
        },
        new ParameterStructure()
        {
          Name = "D_Height",
          StorageType = StorageType.Double,
          Value = (object) values.Last<double>()
        }
      })
        this.usuableParameters.Add(parameterStructure);
    }

    /// <summary>
    /// True only when both elements carry Ref and the two strings are equal; two null strings count
    /// as equal.
    /// </summary>
    private bool RefControl(Element element1, Element element2)
    {
      Parameter parameter1 = element1.LookupParameter("Ref");
      Parameter parameter2 = element2.LookupParameter("Ref");
      return parameter1 != null && parameter2 != null && string.Equals(parameter1.AsString(), parameter2.AsString());
    }

    /// <summary>
    /// 1 maps to "Aluminium"; every other number, for example 0 or 2, maps to "Copper".
    /// </summary>
    private string Material(int materialNumber) => materialNumber.Equals(1) ? "Aluminium" : "Copper";

    /// <summary>
    /// Finds the old product's dimensions in ProductStandarts from the element's group, material,
    /// current and code. The element must carry all four parameters, because the match reads them
    /// by position: a missing one shifts the entries or throws. Their stored types must be string,
    /// int, double and int for the casts to succeed.
    /// </summary>
    private List<double> ProductsWidthAndHeightAsDouble(Element element)
    {
      ParameterManager parameterManager = new ParameterManager(element);
      List<ParameterStructure> parameterAndValues = parameterManager.GetElementParameterAndValues();
      List<ParameterStructure> parameterStructureList = new List<ParameterStructure>();
      List<string> stringList = new List<string>()
      {
        "G_ProductGroup",
        "EL_BusbarMaterial",
        "EL_NominalCurrent",
        "EL_NominalCurrentCode"
      };
      for (int index1 = 0; index1 < stringList.Count<string>(); ++index1)
      {
        for (int index2 = 0; index2 < parameterAndValues.Count<ParameterStructure>(); ++index2)
        {
          if (stringList[index1].Equals(parameterAndValues[index2].Name))
          {
            parameterStructureList.Add(parameterAndValues[index2]);
            break;
          }
        }
      }
      List<double> width = new List<double>();
      foreach (List<string> productValue in ProductStandarts.ProductValues)
      {
        // Columns 1 to 4 must match as text. The scaled current goes through double.ToString, so a
        // scaled value of 630 matches only "630", not "630.0".
        if (productValue[1].Equals((string) parameterStructureList[0].Value) && productValue[2].Equals(this.Material((int) parameterStructureList[1].Value)) && productValue[3].Equals(((double) parameterStructureList[2].Value * this.unitType.UnitFactor).ToString()) && productValue[4].Equals(((int) parameterStructureList[3].Value).ToString()))
        {
          // Column 5 holds "width-height", so "100-200" gives 100 and 200. If no row matches, the
          // list stays empty.
          string[] strArray = productValue[5].Split('-');
          width.Add(Convert.ToDouble(strArray[0]));
          width.Add(Convert.ToDouble(strArray[1]));
          break;
        }
      }
      return width;
    }

    /// <summary>
    /// Finds the new product's dimensions in the specification JSON from the form's selections, and
    /// the first matching entry wins. The current is compared through double.ToString, so 630 must
    /// appear as "630". An empty result makes SetNewBusbarConfigurationParameters return without
    /// adding entries.
    /// </summary>
    private List<double> GetDBProductsWidthAndHeightAsDouble(Element element)
    {
      List<ParameterStructure> parameterStructureList = new List<ParameterStructure>()
      {
        new ParameterStructure()
        {
          Name = "G_ProductGroup",
          StorageType = StorageType.String,
          Value = ProductFormSelectedValues.NewProductGroupName
        },
        new ParameterStructure()
        {
          Name = "EL_BusbarMaterial",
          StorageType = StorageType.String,
          Value = (object) this.Material(ProductFormSelectedValues.ProductMaterial)
        },
        new ParameterStructure()
        {
          Name = "EL_NominalCurrent",
          StorageType = StorageType.String,
          Value = (object) ProductFormSelectedValues.ProductAmper.ToString()
        },
        new ParameterStructure()
        {
          Name = "EL_NominalCurrentCode",
          StorageType = StorageType.String,
          Value = (object) ProductFormSelectedValues.ProductBusbarCode
        }
      };
      List<double> width = new List<double>();
      foreach (JToken jtoken in (IEnumerable<JToken>) ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
      {
        if (jtoken[(object) "product_group_name"].ToString().Equals(parameterStructureList[0].Value.ToString()) && jtoken[(object) "material"].ToString().Equals(parameterStructureList[1].Value.ToString()) && jtoken[(object) "amper"].ToString().Equals(parameterStructureList[2].Value.ToString()) && jtoken[(object) "busbar_code"].ToString().Equals(parameterStructureList[3].Value.ToString()))
        {
          // The "width" field carries both dimensions as "width-height".
          string[] strArray = jtoken[(object) "width"].ToString().Split('-');
          width.Add(Convert.ToDouble(strArray[0]));
          width.Add(Convert.ToDouble(strArray[1]));
          break;
        }
      }
      return width;
    }

    /// <summary>
    /// The element's D_Width and D_Height scaled into table units. A missing parameter throws, and
    /// nothing here catches it.
    /// </summary>
    private List<double> GetWidthAndHeightAsDouble(Element element) => new List<double>()
    {
      element.LookupParameter("D_Width").AsDouble() * this.unitType.UnitFactor,
      element.LookupParameter("D_Height").AsDouble() * this.unitType.UnitFactor
    };

    /// <summary>
    /// True when the element's width lies nearer the table's second dimension than its first. Only
    /// the element's width is compared, and ties or an empty table list give false.
    /// </summary>
    private bool IsWidthLargerThanHeight(List<double> valuesFromDB, List<double> valuesFromElement) => valuesFromDB.Count > 0 && Math.Abs(valuesFromDB.First<double>() - valuesFromElement.First<double>()) > Math.Abs(valuesFromDB.Last<double>() - valuesFromElement.First<double>());

    /// <summary>
    /// Divides back into internal units, reversing the order when crossSet is true. The values list
    /// must hold at least one number, which the caller's Count check ensures.
    /// </summary>
    private List<double> OrganiseWidthHeihtParameterIndexes(List<double> values, bool crossSet, Element element)
    {
      List<double> widthHeihtParameterIndexes = new List<double>();
      if (crossSet)
      {
        widthHeihtParameterIndexes.Add(values.Last<double>() / this.unitType.UnitFactor);
        widthHeihtParameterIndexes.Add(values.First<double>() / this.unitType.UnitFactor);
      }
      else
      {
        widthHeihtParameterIndexes.Add(values.First<double>() / this.unitType.UnitFactor);
        widthHeihtParameterIndexes.Add(values.Last<double>() / this.unitType.UnitFactor);
      }
      return widthHeihtParameterIndexes;
    }
  }
}
