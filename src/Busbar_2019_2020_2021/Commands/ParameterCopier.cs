/*
 * Copies chosen parameter values from one Revit family instance onto another, then applies a new
 * busbar product selection to the target. CopyAndSetParameters filters element1's parameters
 * against the JSON list of usable lookup parameters. It then appends configuration values built
 * from ProductFormSelectedValues, writes everything onto element2 and regenerates the document.
 * The new product's width and height come from the JSON specifications and are written in swapped
 * order when element1's modelled width differs from the width in its own ProductStandarts row. If
 * the two elements' Ref texts then differ, D_Width and D_Height are swapped once more on element2.
 */
using Busbar_2019_2020_2021.Model;
using Busbar_2019_2020_2021.Utils;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Busbar_2019_2020_2021.Commands
{
    public class ParameterCopier
    {
        Autodesk.Revit.DB.Document doc;

        Autodesk.Revit.DB.Element element1;
        Autodesk.Revit.DB.Element element2;

        /// <summary>
        /// Values to write onto element2, in write order: element1's filtered parameters first,
        /// then the new configuration values. A name can appear twice, and the later entry wins
        /// because it is set last. The list is never cleared, so a second CopyAndSetParameters call
        /// on the same instance appends the same entries again.
        /// </summary>
        List<ParameterStructure> usuableParameters = new List<ParameterStructure>();

        /// <summary>
        /// Values read from parameters are multiplied by UnitFactor before being compared with
        /// table values, and table values are divided by it before being written.
        /// </summary>
        UnitType unitType;

        string newGuid = string.Empty;
        public ParameterCopier(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Element element1, Autodesk.Revit.DB.Element element2)
        {
            this.doc = doc;

            this.element1 = element1;
            this.element2 = element2;

            // Runs ahead of every ImportantJsons read in this class, namely the usable-parameter
            // list and the product specifications.
            ImportantJsons.GetInformations();

            unitType = new UnitType(doc);

            newGuid = System.Guid.NewGuid().ToString();
        }
        private void FilteringLookupParametersByDBInformations()
        {
            ParameterManager parameterManager_1 = new ParameterManager(element1);

            List<ParameterStructure> parametersValue_1 = parameterManager_1.GetElementParameterAndValues();

            // Keeps element1's parameters in their own order, adding each one whose name the JSON
            // list marks usable.
            for (int i = 0; i < parametersValue_1.Count(); i++)
            {
                if(CanParameterUsuable(parametersValue_1[i].Name))
                {
                    usuableParameters.Add(parametersValue_1[i]);
                }
            }
        }
        private bool CanParameterUsuable(string parameterName)
        {
            bool canBe = false;

            // Linear scan of the JSON entries. A parameter counts only when one entry has both
            // usuable equal to the text 1 and the exact, case-sensitive name; an unlisted name
            // returns false.
            foreach (var item in ImportantJsons.important_lookupparameters["Busbar_PlugIn_Important_LookupParameters"])
            {
                if (item["usuable"].ToString() == "1" && item["name"].ToString() == parameterName)
                {
                    canBe = true;
                    break;
                }
            }

            return canBe;
        }
        public void CopyAndSetParameters()
        {
            // For anything other than a family instance, element2 is left untouched and the
            // document is not regenerated.
            if (this.element1 is Autodesk.Revit.DB.FamilyInstance)
            {
                FilteringLookupParametersByDBInformations();

                // Called after the filter so the configuration entries sit later in the list and
                // overwrite any copied value with the same name; for example, a copied
                // EL_NominalCurrent is replaced by the form's current.
                SetNewBusbarConfigurationParameters();

                for (int i = 0; i < usuableParameters.Count(); i++)
                {
                    // Gives null when element2 lacks the parameter; the HasValue check then
                    // throws, the empty catch swallows it and only that entry is skipped.
                    Autodesk.Revit.DB.Parameter elementParameter_2 = element2.LookupParameter(usuableParameters[i].Name);

                    object value1 = usuableParameters[i].Value;

                    try
                    {
                        // Parameters on element2 with no value yet are left alone. The Set
                        // overload is chosen by the runtime type of the value, not by its
                        // StorageType field, and values of any other type are ignored.
                        if (elementParameter_2.HasValue)
                        {
                            if (value1 is string)
                            {
                                elementParameter_2.Set((string)value1);
                            }
                            else if (usuableParameters[i].Value is double)
                            {
                                elementParameter_2.Set((double)value1);
                            }
                            else if (value1 is int)
                            {
                                elementParameter_2.Set((int)value1);
                            }
                            else if (value1 is Autodesk.Revit.DB.ElementId)
                            {
                                elementParameter_2.Set((Autodesk.Revit.DB.ElementId)value1);
                            }
                        }
                    }
                    catch { }
                }

                // Regenerates so that any values element2 derives from the ones just set are
                // current before Ref is read.
                doc.Regenerate();
                // False, and therefore a swap, when either element lacks a Ref parameter or the
                // two texts differ.
                bool same = RefControl(element1, element2);

                if (!same)
                {
                    try
                    {
                        // FirstOrDefault takes the first entry with each name. That is element1's
                        // copied value if D_Width or D_Height passed the filter; otherwise it is
                        // the configuration value appended earlier. If either entry is absent, the
                        // dereference throws into the catch and no swap happens.
                        ParameterStructure width_D2 = usuableParameters.FirstOrDefault(x => x.Name.Equals("D_Width"));
                        ParameterStructure height_D2 = usuableParameters.FirstOrDefault(x => x.Name.Equals("D_Height"));

                        Autodesk.Revit.DB.Parameter elementParameter = element2.LookupParameter(width_D2.Name);
                        // Crosswise write: element2's D_Width gets the height value and D_Height
                        // gets the width value. For example, width 90 and height 150 end up as
                        // D_Width 150 and D_Height 90.
                        elementParameter.Set((double)height_D2.Value);

                        elementParameter = element2.LookupParameter(height_D2.Name);
                        elementParameter.Set((double)width_D2.Value);
                    }
                    catch { }
                }

                // A second regenerate so the swapped dimensions take effect in the model.
                doc.Regenerate();
            }
        }
        private void SetNewBusbarConfigurationParameters()
        {
            // Three lists: the catalogue width-height of element1's current product, element1's
            // modelled width-height converted by UnitFactor, and the JSON width-height for the
            // newly selected product.
            List<double> valuesFromDBs = ProductsWidthAndHeightAsDouble(this.element1);
            List<double> valuesFromElement = GetWidthAndHeightAsDouble(this.element1);

            List<double> valuesFromDB = GetDBProductsWidthAndHeightAsDouble(this.element2);

            // Without a catalogue match for element1 or a specification match for the new
            // selection, no configuration values are appended and only the filtered copies are
            // written.
            if (valuesFromDBs.Count == 0 || valuesFromDB.Count == 0)
            {
                return;
            }

            // Example: element1's row gives 120-85 and its D_Width converts to 85.3. Rounding
            // gives 120 against 85, so crossVariable is true and the new product's width and
            // height are written in swapped order.
            bool crossVariable = IsWidthLargerThanHeight(valuesFromDBs, valuesFromElement);

            List<double> width_HeightIndex = OrganiseWidthHeihtParameterIndexes(valuesFromDB, crossVariable, this.element2);

            List<ParameterStructure> newValues = new List<ParameterStructure>()
            {
                new ParameterStructure
                {
                    // The form's current is divided by UnitFactor here, the inverse of the
                    // multiplication used when element1's current is matched against the
                    // catalogue.
                    Name = "EL_NominalCurrent",
                    StorageType = Autodesk.Revit.DB.StorageType.Double,
                    Value = (double)ProductFormSelectedValues.ProductAmper/unitType.UnitFactor
                },
                new ParameterStructure
                {
                    Name = "EL_BarCount",
                    StorageType = Autodesk.Revit.DB.StorageType.Integer,
                    Value = ProductFormSelectedValues.ProductConfuguration
                },
                new ParameterStructure
                {
                    Name = "EL_BusbarMaterial",
                    StorageType = Autodesk.Revit.DB.StorageType.Integer,
                    Value = ProductFormSelectedValues.ProductMaterial
                },
                new ParameterStructure
                {
                    Name = "EL_IPRate",
                    StorageType = Autodesk.Revit.DB.StorageType.Integer,
                    Value = ProductFormSelectedValues.ProductDegree
                },
                new ParameterStructure
                {
                    Name = "EL_NominalCurrentCode",
                    StorageType = Autodesk.Revit.DB.StorageType.Integer,
                    Value = ProductFormSelectedValues.ProductBusbarCode
                },
                new ParameterStructure()
                {
                    Name = "D_Width",
                    StorageType = Autodesk.Revit.DB.StorageType.Double,
                    Value = width_HeightIndex.First()
                },
                new ParameterStructure()
                {
                    Name = "D_Height",
                    StorageType = Autodesk.Revit.DB.StorageType.Double,
                    Value = width_HeightIndex.Last()
                }
            };

            foreach (var item in newValues)
            {
                usuableParameters.Add(item);
            }
        }
        private bool RefControl(Autodesk.Revit.DB.Element element1, Autodesk.Revit.DB.Element element2)
        {
            Autodesk.Revit.DB.Parameter elementParameter1 = element1.LookupParameter("Ref");
            Autodesk.Revit.DB.Parameter elementParameter2 = element2.LookupParameter("Ref");

            if(elementParameter1 != null && elementParameter2 != null)
            {
                if(elementParameter1.AsString().Equals(elementParameter2.AsString()))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Maps 1 to Aluminium and every other number to Copper; these texts are compared with the
        /// material columns of the catalogue and the specifications.
        /// </summary>
        private string Material(int materialNumber)
        {
            if(materialNumber.Equals(1))
            {
                return "Aluminium";
            }

            return "Copper";
        }

        /// <summary>
        /// Collects G_ProductGroup, EL_BusbarMaterial, EL_NominalCurrent and EL_NominalCurrentCode
        /// in that order. The indexes 0 to 3 used below require all four to be present on the
        /// element.
        /// </summary>
        private List<double> ProductsWidthAndHeightAsDouble(Autodesk.Revit.DB.Element element)
        {
            ParameterManager parameterManager_1 = new ParameterManager(element);

            List<ParameterStructure> parametersValue_1 = parameterManager_1.GetElementParameterAndValues();

            List<ParameterStructure> productInfo = new List<ParameterStructure>();

            List<string> wantedProductParameters = new List<string>()
            {
                "G_ProductGroup",
                "EL_BusbarMaterial",
                "EL_NominalCurrent",
                "EL_NominalCurrentCode"
            };

            for (int i = 0; i < wantedProductParameters.Count(); i++)
            {
                for (int j = 0; j < parametersValue_1.Count(); j++)
                {
                    if (wantedProductParameters[i].Equals(parametersValue_1[j].Name))
                    {
                        productInfo.Add(parametersValue_1[j]);
                        break;
                    }
                }
            }

            List<double> productWidthAndHeight = new List<double>();

            foreach (var item in ProductStandarts.ProductValues)
            {
                // A row matches on columns 1 to 4: group text, material text from Material,
                // current times UnitFactor as text, and code as text. The first match wins, and
                // column 5 holds width and height as W-H, so 120-85 gives 120 and 85.
                if (item[1].Equals((string)productInfo[0].Value) && item[2].Equals(Material((int)productInfo[1].Value)) && item[3].Equals(((double)productInfo[2].Value * unitType.UnitFactor).ToString()) && item[4].Equals(((int)productInfo[3].Value).ToString()))
                {
                    string[] width_Height = item[5].Split('-');

                    productWidthAndHeight.Add(System.Convert.ToDouble(width_Height[0]));
                    productWidthAndHeight.Add(System.Convert.ToDouble(width_Height[1]));

                    break;
                }
            }

            return productWidthAndHeight;
        }
        /// <summary>
        /// Builds the lookup key from the form's current selection, not from the element passed in;
        /// every value is compared as text.
        /// </summary>
        private List<double> GetDBProductsWidthAndHeightAsDouble(Autodesk.Revit.DB.Element element)
        {
            List<ParameterStructure> productInfo = new List<ParameterStructure>()
            {
                new ParameterStructure
                {
                    Name = "G_ProductGroup",
                    StorageType = Autodesk.Revit.DB.StorageType.String,
                    Value = ProductFormSelectedValues.NewProductGroupName
                },
                new ParameterStructure
                {
                    Name = "EL_BusbarMaterial",
                    StorageType=Autodesk.Revit.DB.StorageType.String,
                    Value = Material(ProductFormSelectedValues.ProductMaterial)
                },
                new ParameterStructure
                {
                    Name = "EL_NominalCurrent",
                    StorageType = Autodesk.Revit.DB.StorageType.String,
                    Value = ProductFormSelectedValues.ProductAmper.ToString()
                },
                new ParameterStructure
                {
                    Name = "EL_NominalCurrentCode",
                    StorageType = Autodesk.Revit.DB.StorageType.String,
                    Value = ProductFormSelectedValues.ProductBusbarCode
                }
            };

            List<double> productWidthAndHeight = new List<double>();

            foreach (JToken jtokenItem in ImportantJsons.productSpecifications["Busbar_PlugIn_Specifications"])
            {
                // All four fields must equal the selection's text exactly. The first matching
                // entry's width field is split on '-' into width then height, and no match returns
                // an empty list.
                if (jtokenItem["product_group_name"].ToString().Equals(productInfo[0].Value.ToString()) && jtokenItem["material"].ToString().Equals(productInfo[1].Value.ToString()) && jtokenItem["amper"].ToString().Equals(productInfo[2].Value.ToString()) && jtokenItem["busbar_code"].ToString().Equals(productInfo[3].Value.ToString()))
                {
                    string[] width_Height = jtokenItem["width"].ToString().Split('-');

                    productWidthAndHeight.Add(System.Convert.ToDouble(width_Height[0]));
                    productWidthAndHeight.Add(System.Convert.ToDouble(width_Height[1]));

                    break;
                }
            }

            return productWidthAndHeight;
        }
        private List<double> GetWidthAndHeightAsDouble(Autodesk.Revit.DB.Element element)
        {
            // Throws if the element lacks D_Width or D_Height, and nothing in this class catches
            // that exception.
            List<double> width_height = new List<double>()
            {
                element.LookupParameter("D_Width").AsDouble() * unitType.UnitFactor,
                element.LookupParameter("D_Height").AsDouble() * unitType.UnitFactor
            };

            return width_height;
        }
        private bool IsWidthLargerThanHeight(List<double> valuesFromDB, List<double> valuesFromElement)
        {
            // Only the first value (the width) is compared, after Math.Round, which by default
            // rounds halves to even, so 84.5 becomes 84. Equal widths mean element1 keeps
            // catalogue orientation, so the result is false.
            if(System.Math.Round(valuesFromDB.First()).Equals(System.Math.Round(valuesFromElement.First())) )
            {
                return false;
            }

            return true;
        }
        private List<double> OrganiseWidthHeihtParameterIndexes(List<double> values, bool crossSet, Autodesk.Revit.DB.Element element)
        {
            List<double> value = new List<double>();

            if(crossSet)
            {
                // When crossed, the specification's second value becomes the width. Both values
                // are divided by UnitFactor, and only the first and last entries of the list are
                // read.
                value.Add(values.Last() / unitType.UnitFactor);
                value.Add(values.First() / unitType.UnitFactor);
            }
            else
            {
                value.Add(values.First() / unitType.UnitFactor);
                value.Add(values.Last() / unitType.UnitFactor);
            }

            return value;
        }
    }
}
