/*
 * Builds the support table from the product table rows. Generate loads the support types and the
 * support distances, then reads each usable row's element ids from the Revit document and measures
 * each element that has at least two connectors. It merges these into totals per line name, width
 * and height, and writes one grid row per total to ProductListFormItems.datagridSupport. Each grid
 * row gets a recommended support type, type and distance combo boxes, and a support count. Combo
 * box changes in the grid recompute the SAP code and the count through the event handlers wired in
 * CreateRowComboBoxFunctions.
 */
using Autodesk.Revit.DB;
using Busbar_2019_2020_2021.Commands;
using MaterialSkin.Controls;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using System.Windows.Forms;
using System.Web;
using System.Net.Http;
using Autodesk.Revit.DB.Electrical;
namespace Busbar_2019_2020_2021.UserForms
{
	public class GenerateDynamicSupport
	{

		Document document;
		Commands.UnitType unitType;

		/// <summary>
		/// The product table rows passed to the constructor, read by each Generate call.
		/// </summary>
		DataGridViewRowCollection productRows = null;

		/// <summary>
		/// Working lists that Generate replaces with new lists on each run: one measured element
		/// per entry, then one total per line.
		/// </summary>
		List<SupportLineReferanceElement> VELVERENSupportLines = null;
		List<VELVERENSupportLine> SupportRows = null;

		String heightOfRate = null;

		/// <summary>
		/// Filled by Generate before any grid cell is built, because the combo box builders and the
		/// best-type choice read them.
		/// </summary>
		List<SupportType> supportTypes = null;
		List<int> SupportDistances = null;

		public GenerateDynamicSupport(DataGridViewRowCollection dataGridViewRowCollection, Document document)
		{
			this.productRows = dataGridViewRowCollection; this.document = document;
		}
		/// <summary>
		/// Steps run in order: load the lookup data, style the grid and wire its events, collect
		/// elements, merge them into totals, then fill the grid.
		/// </summary>
		public void Generate()
		{
			this.VELVERENSupportLines = new List<SupportLineReferanceElement>();
			this.SupportRows = new List<VELVERENSupportLine>();

			this.unitType = new Commands.UnitType(this.document);
			this.supportTypes = GetSupportTypes();
			this.SupportDistances = GetSupportDistanceList();

			RefreshDataGridView();
			SetReadOnlyToColumns();
			CreateRowComboBoxFunctions();

			foreach (DataGridViewRow row in this.productRows)
			{
				try
				{
					// Rows lacking LineName, ProductGroup, ProductName, Busbar_Width or
					// Busbar_Height are skipped.
					if (ControlForUsingTheRow(row))
					{
						List<String> elementIds = null;
						// UnicId holds element ids joined by '|'; empty pieces from doubled or
						// trailing separators are skipped below.
						if (row.Cells["UnicId"].Value.ToString() != null) { elementIds = row.Cells["UnicId"].Value.ToString().Split('|').ToList(); }
						foreach (String elementId in elementIds)
						{
							try
							{
								if (!String.IsNullOrEmpty(elementId))
								{
									Element element = this.document.GetElement(elementId);
									// Only elements with two or more connectors are measured,
									// since the length comes from the distance of each connector
									// to the midpoint.
									if (ElementHasAtLeast2Connectors(element))
									{
										SupportLineReferanceElement supportLineReferanceElement = new SupportLineReferanceElement
										{
											LineName = row.Cells["LineName"].Value.ToString(),
											Element_Height = Convert.ToDouble(row.Cells["Busbar_Height"].Value.ToString()),
											Element_Width = Convert.ToDouble(row.Cells["Busbar_Width"].Value.ToString()),
											Product_Group = LineProps.GetParmeterValue<String>(this.document, element, "G_ProductGroup")
										};

										supportLineReferanceElement.Element_Length = ElementLegLength(element);
										this.VELVERENSupportLines.Add(supportLineReferanceElement);
									}
								}
							}
							catch (Exception e)
							{
								// A failing element is reported and the loop moves on to the next
								// id of the same row.
								System.Windows.Forms.MessageBox.Show(e.ToString());
							}
						}
					}
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
				}
			}

			// her bir satırı linelerler ait olarak gezeriz ve bunları toplayıp supportlines listesine ekleriz.
			foreach (var supportLine in VELVERENSupportLines)
			{
				// Grouping key is line name, width and height; Product_Group is not part of it, so
				// a total keeps the group of its first element.
				VELVERENSupportLine existingSupportLine = SupportRows.FirstOrDefault(x => x.LineName == supportLine.LineName && x.Line_Width == supportLine.Element_Width && x.Line_Height == supportLine.Element_Height);
				if (existingSupportLine != null)
				{
					// Example: two elements of line "L1", 200 by 100, with lengths 1500 and 2250
					// give one total of 3750.
					existingSupportLine.Line_Length += supportLine.Element_Length;
				}
				else
				{
					SupportRows.Add(new VELVERENSupportLine
					{
						Product_Group = supportLine.Product_Group,
						LineName = supportLine.LineName,
						Line_Height = supportLine.Element_Height,
						Line_Width = supportLine.Element_Width,
						Line_Length = supportLine.Element_Length,
					});
				}
			}

			// datagridSupport = orijinal tablo listtdeki haline toparlanan verilerln yazıldığı tablo.
			ProductListFormItems.datagridSupport.Rows.Clear();
			ProductListFormItems.datagridSupport.Refresh();


			// Rows are built here first so they can be sorted before they are added to the grid in
			// one call.
			List<DataGridViewRow> temporaryList = new List<DataGridViewRow>();

			foreach (VELVERENSupportLine item in this.SupportRows)
			{
				try
				{
					DataGridViewRow row = new DataGridViewRow();
					row.CreateCells(ProductListFormItems.datagridSupport);

					row.Cells[ProductListFormItems.datagridSupport.Columns["ctLineName"].Index].Value = item.LineName;
					row.Cells[ProductListFormItems.datagridSupport.Columns["ctWidth"].Index].Value = item.Line_Width.ToString();
					row.Cells[ProductListFormItems.datagridSupport.Columns["lineLength"].Index].Value = item.Line_Length.ToString();
					// en uygun support type eklenir ve otomalikti üzerinde o çıkar.
					SupportType supportType = GetBestSupportType(item.Line_Width.ToString(), item.Product_Group);
					row.Cells[ProductListFormItems.datagridSupport.Columns["recommendedSupport"].Index].Value = supportType.name;
					// Green marks the recommended type apart from the editable type column.
					row.Cells[ProductListFormItems.datagridSupport.Columns["recommendedSupport"].Index].Style.ForeColor = System.Drawing.Color.Green;

					// support types combobox
					row.Cells[ProductListFormItems.datagridSupport.Columns["supportType"].Index] = SupportTypeComboBoxCell(item.Product_Group);
					row.Cells[ProductListFormItems.datagridSupport.Columns["supportType"].Index].Value = supportType.name;
					row.Cells[ProductListFormItems.datagridSupport.Columns["sapCode"].Index].Value = supportType.sap_code;

					// count
					row.Cells[ProductListFormItems.datagridSupport.Columns["supportDistance"].Index] = SupportDistancesComboBoxCell();
					// The distance cell was just created with 1000 preselected when that value is
					// in the list, so the first count uses that distance.
					string current_support_distance = row.Cells[ProductListFormItems.datagridSupport.Columns["supportDistance"].Index].Value?.ToString();
					row.Cells[ProductListFormItems.datagridSupport.Columns["count"].Index].Value = CalculateSupportCount(current_support_distance, item.Line_Length.ToString());
					temporaryList.Add(row);
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
				}
			}

			// Order the rows by "Line Name" in an ascending order
			temporaryList = temporaryList.OrderBy(r => r.Cells[ProductListFormItems.datagridSupport.Columns["ctLineName"].Index].Value.ToString()).ToList();

			// Add the ordered rows to the DataGridView
			ProductListFormItems.datagridSupport.Rows.AddRange(temporaryList.ToArray());

			// Applied again after the rows are added so the new cells use the white background and
			// black text.
			RefreshDataGridView();
		}
		/// <summary>
		/// The chosen type must list productGroup exactly among its comma-separated groups; the
		/// pieces are not trimmed. For other groups, the first type in list order whose range fits
		/// the busbar width plus 100 wins. Example: width 200 gives 300, which matches a type with
		/// min 250 and max 400, because the test is min ≤ 300 &lt; max.
		/// </summary>
		private SupportType GetBestSupportType(String busbarWidth, String productGroup)
		{
			int supportWidth = int.Parse(busbarWidth) + 100;
			
			foreach (SupportType supportType in this.supportTypes)
			{
				List<string> usuableProductGroup = supportType.usuableProductGroup.Split(',').ToList();

				

				bool productGroupExist = false;
				foreach (String pg in usuableProductGroup)
				{
					if (pg.Equals(productGroup))
					{
						productGroupExist = true;
						break;
					}
				}
				if (productGroupExist)
				{

					// Any group containing "KD" only accepts the type with this exact name; other
					// types are skipped without a range check.
					if (productGroup.Contains("KD"))
					{
						if (supportType.name.Equals("TMP Ceiling Support with Snap-In Fixing Unit"))
						{
							return supportType;
						}

						continue;
					}


					int min_length, max_length;
					// Types whose limits are not integers never match by range and can only be
					// returned by the fallback below.
					if (int.TryParse(supportType.min_length, out min_length) && int.TryParse(supportType.max_length, out max_length))
					{

						if (supportWidth >= min_length && supportWidth < max_length)
						{
							return supportType;
						}
					}
				}
			}

			// If no range fits, the fallback is the first type listing the group, then the first
			// type of all; an empty type list makes First throw.
			return this.supportTypes.FirstOrDefault(t => t.usuableProductGroup.Split(',').Contains(productGroup)) ?? this.supportTypes.First();
		}
		private void SetReadOnlyToColumns()
		{
			// supportType and supportDistance are not in this list, so their combo boxes stay
			// editable.
			String[] readonlyColumns = new String[] {"sapCode", "ctLineName", "ctWidth", "lineLength", "recommendedSupport", "count" };

			foreach (var item in readonlyColumns)
			{
				ProductListFormItems.datagridSupport.Columns[item].ReadOnly = true;
			}

			ProductListFormItems.datagridSupport.Refresh();
		}
		private void RefreshDataGridView()
		{
			ProductListFormItems.datagridSupport.Refresh();
			ProductListFormItems.datagridSupport.ForeColor = System.Drawing.Color.Black;
			ProductListFormItems.datagridSupport.BackgroundColor = System.Drawing.Color.White;

			ProductListFormItems.datagridSupport.DefaultCellStyle.BackColor = System.Drawing.Color.White;
			ProductListFormItems.datagridSupport.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;

			

			ProductListFormItems.datagridSupport.Refresh();
		}
		private DataGridViewCheckBoxCell CreateDataGridViewCheckBoxCell(bool defaultValue)
		{
			DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell
			{
				Value = defaultValue
			};

			return checkBoxCell;
		}
		/// <summary>
		/// Counts whole spans by truncation: a length of 3750 with distance 1000 gives 3. Returns 0
		/// when either text is not a number or when the distance is zero or less.
		/// </summary>
		private int CalculateSupportCount(string supportDistance, string lineLength)
		{
			double support_distance, line_length;

			// Parse string inputs to double values
			if (double.TryParse(supportDistance, out support_distance) && double.TryParse(lineLength, out line_length))
			{
				if (support_distance > 0)
				{
					int result = (int)(line_length / support_distance);

					return result;
				}
			}

			return 0;
		}
		/// <summary>
		/// Lists the names of the types that suit productGroup, with the same exact matching as
		/// GetBestSupportType. If none suit it, the list falls back to the first type's name. The
		/// first item is preselected; Generate then sets the value to the recommended name.
		/// </summary>
		private DataGridViewComboBoxCell SupportTypeComboBoxCell(String productGroup)
		{
			DataGridViewComboBoxCell comboBox = new DataGridViewComboBoxCell();

			if (this.supportTypes.Count > 0)
			{
				foreach (var supportType in this.supportTypes)
				{
					// eyer objenin products groups içinde "Serials" String var ise support type içinede string varsa onu comboboxa ekle.
					List<string> usuableProductGroup = supportType.usuableProductGroup.Split(',').ToList();

					bool productGroupExist = false;
					foreach (String thisproductGroup in usuableProductGroup)
					{
						if (thisproductGroup.Equals(productGroup))
						{
							productGroupExist = true;
							break;
						}
					}

					if (productGroupExist)
					{
						comboBox.Items.Add(supportType.name);
					}

				}

				if (comboBox.Items.Count == 0)
				{
					comboBox.Items.Add(this.supportTypes.First().name);
				}
				comboBox.Value = comboBox.Items[0];
			}
			else
			{
				// With no types loaded the cell still gets a selectable value, so the grid does
				// not hold an empty combo box.
				comboBox.Items.Add("Undefined");
				comboBox.Value = "Undefined";
			}

			return comboBox;
		}
		/// <summary>
		/// Distances are listed as text; 1000 is the default when present, otherwise the first
		/// entry.
		/// </summary>
		private DataGridViewComboBoxCell SupportDistancesComboBoxCell()
		{
			DataGridViewComboBoxCell comboBox = new DataGridViewComboBoxCell();
			if (this.SupportDistances.Count > 0)
			{
				foreach (var distance in this.SupportDistances)
				{
					comboBox.Items.Add(distance.ToString());
				}

				int default_value = this.SupportDistances.IndexOf(1000);

				if (default_value == -1)
				{
					default_value = 0;
				}

				comboBox.Value = comboBox.Items[default_value];
			}
			else
			{
				comboBox.Items.Add("Undefined");
				comboBox.Value = "Undefined";
			}

			return comboBox;
		}
		/// <summary>
		/// Gives 25 values: 100, 200, up to 2500.
		/// </summary>
		private List<int> GetSupportDistanceList()
		{
			List<int> values = new List<int>();

			for (int number = 100; number <= 2500; number += 100)
			{
				values.Add(number);
			}
			return values;
		}
		/// <summary>
		/// Each JSON entry must have every key read below; a missing key makes ToString throw on
		/// null and the whole load fails.
		/// </summary>
		private List<SupportType> GetSupportTypes()
		{
			ImportantJsons.GetInformations();
			List<SupportType> SupportTypeList = new List<SupportType>();
			var VELVERENBusbarParameters = ImportantJsons.busbar_plugin_supportTypes["Busbar_CableTray_SupportTypes"];
			foreach (JToken item in VELVERENBusbarParameters)
			{
				SupportTypeList.Add(new SupportType
				{
					id = item["id"].ToString(),
					sap_code = item["sap_code"].ToString(),
					name = item["name"].ToString(),
					min_length = item["minLength"].ToString(),
					max_length = item["maxLength"].ToString(),
					capacity = item["capacity"].ToString(),
					pictureUrl = item["picture_Url"].ToString(),
					usuableProductGroup = item["usuableProductGroup"].ToString()
				}
				);
			}

			return SupportTypeList;
		}
		/// <summary>
		/// Adds up the distance from the element midpoint to each connector. For a straight piece
		/// with two end connectors this is its full length: ends 10 units apart and a midpoint
		/// between them give 5 + 5 = 10. The sum is then scaled by UnitFactor and rounded to a
		/// whole number.
		/// </summary>
		private double ElementLegLength(Element element)
		{
			double legLength = 0;

			List<Connector> connectors = LineProps.ElementConnectors(element);
			XYZ mid_point = LineProps.MidPoint(element);

			foreach (var connector in connectors)
			{
				legLength += mid_point.DistanceTo(connector.Origin);
			}

			return Math.Round(legLength * unitType.UnitFactor);
		}
		/// <summary>
		/// Any exception from reading connectors counts as fewer than two connectors, so the
		/// element is skipped rather than aborting the row.
		/// </summary>
		private bool ElementHasAtLeast2Connectors(Element element)
		{
			bool result = false;

			try
			{
				List<Connector> connectorManager = LineProps.ElementConnectors(element);

				if (connectorManager != null)
				{
					int unconnected_connector_count = connectorManager.Count();
					if (unconnected_connector_count >= 2)
					{
						result = true;
					}
				}
			}
			catch
			{
				result = false;
			}

			return result;
		}
		/// <summary>
		/// A missing column makes the cell lookup throw, and that also marks the row as unusable.
		/// </summary>
		private bool ControlForUsingTheRow(DataGridViewRow row)
		{
			try
			{
				String[] fieldsToControl = new String[] { "LineName", "ProductGroup", "ProductName", "Busbar_Width", "Busbar_Height" };

				var result = fieldsToControl.All(field => CellHasValue(row.Cells[field]));
				return result;
			}
			catch (Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// A null Value throws on ToString and is treated as empty through the catch.
		/// </summary>
		private bool CellHasValue(DataGridViewCell dataGridViewCell)
		{
			try
			{
				if (String.IsNullOrEmpty(dataGridViewCell.Value.ToString()))
				{
					return false;
				}

				return true;
			}
			catch
			{
				return false;
			}


		}
		/// <summary>
		/// The grid reuses one editing control for a column, so each handler is removed before it
		/// is added. This keeps a single subscription per control however often editing starts.
		/// Each handler checks the current column, so distance changes update only the count, and
		/// type changes update the SAP code and the count.
		/// </summary>
		private void CreateRowComboBoxFunctions()
		{
			ProductListFormItems.datagridSupport.EditingControlShowing += (s, e) =>
			{
				if (ProductListFormItems.datagridSupport.CurrentCell != null && ProductListFormItems.datagridSupport.CurrentCell.ColumnIndex == ProductListFormItems.datagridSupport.Columns["supportDistance"].Index)
				{
					if (e.Control is DataGridViewComboBoxEditingControl comboBox)
					{
						comboBox.SelectedIndexChanged -= SupportDistance_Changed;
						comboBox.SelectedIndexChanged += SupportDistance_Changed;
					}
				}
			};

			ProductListFormItems.datagridSupport.EditingControlShowing += (s, e) =>
			{
				if (ProductListFormItems.datagridSupport.CurrentCell != null && ProductListFormItems.datagridSupport.CurrentCell.ColumnIndex == ProductListFormItems.datagridSupport.Columns["supportType"].Index)
				{
					if (e.Control is DataGridViewComboBoxEditingControl comboBox)
					{
						comboBox.SelectedIndexChanged -= SupportName_Changed;
						comboBox.SelectedIndexChanged += SupportName_Changed;
					}
				}
			};

			ProductListFormItems.datagridSupport.EditingControlShowing += (s, e) =>
			{
				if (e.Control is DataGridViewComboBoxEditingControl comboBox)
				{
					// Owner drawing is switched on for every combo editor so ComboBox_DrawItemFix
					// paints its items.
					comboBox.DrawMode = DrawMode.OwnerDrawFixed;
					comboBox.DrawItem -= ComboBox_DrawItemFix;
					comboBox.DrawItem += ComboBox_DrawItemFix;
				}
			};

			// Set the DataGridView_SelectionChanged event handler
			ProductListFormItems.datagridSupport.SelectionChanged += (s, e) =>
			{
				ChoosedSupportInformation(s, e);
			};
		}
		/// <summary>
		/// Paints a selected item as white text on blue and the others as black text on white.
		/// </summary>
		private void ComboBox_DrawItemFix(object sender, DrawItemEventArgs e)
		{
			// Index is -1 when the box has no item to draw, so drawing stops there.
			if (e.Index < 0) return;

			var comboBox = sender as DataGridViewComboBoxEditingControl;
			string itemText = comboBox.Items[e.Index].ToString();

			bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
			Brush backgroundBrush = isSelected ? Brushes.Blue : Brushes.White;
			Brush textBrush = isSelected ? Brushes.White : Brushes.Black;

			e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
			e.Graphics.DrawString(itemText, e.Font, textBrush, e.Bounds);

			// Draw the focus rectangle to indicate the selected item
			e.DrawFocusRectangle();
		}
		/// <summary>
		/// Finds the SupportType whose name equals the current row's supportType cell value when
		/// the grid selection changes.
		/// </summary>
		private void ChoosedSupportInformation(object sender, EventArgs e)
		{
			if (ProductListFormItems.datagridSupport.CurrentRow != null)
			{
				DataGridViewRow row = ProductListFormItems.datagridSupport.CurrentRow;
				string selectedSupportName = row.Cells[ProductListFormItems.datagridSupport.Columns["supportType"].Index].Value?.ToString();
				SupportType selectedSupportType = null;

				if (!string.IsNullOrEmpty(selectedSupportName))
				{
					foreach (SupportType item in this.supportTypes)
					{
						if (item.name.Equals(selectedSupportName))
						{
							selectedSupportType = item;
							break;
						}
					}
				}
			}
		}
		/// <summary>
		/// The selection is read from the editing control, because the cell value is not committed
		/// while the combo box is still open.
		/// </summary>
		private void SupportDistance_Changed(object sender, EventArgs e)
		{
			if (ProductListFormItems.datagridSupport.CurrentCell == null) return;

			if (sender is DataGridViewComboBoxEditingControl comboBox)
			{
				var dataGrid = ProductListFormItems.datagridSupport;
				int currentRowIndex = dataGrid.CurrentCell.RowIndex;
				string supportDistance = comboBox.SelectedItem?.ToString();
				// The count changes only when both the new distance and the line length have text.
				string lineLength = dataGrid.Rows[currentRowIndex].Cells["lineLength"].Value?.ToString();

				if (!string.IsNullOrEmpty(supportDistance) && !string.IsNullOrEmpty(lineLength))
				{
					dataGrid.Rows[currentRowIndex].Cells["count"].Value = CalculateSupportCount(supportDistance, lineLength);
				}
			}
		}

		/// <summary>
		/// Distance and length come from the committed cells, because only the type editor is open.
		/// The SAP code is written only when the chosen name matches a loaded type.
		/// </summary>
		private void SupportName_Changed(object sender, EventArgs e)
		{
			if (ProductListFormItems.datagridSupport.CurrentCell == null) return;

			var dataGrid = ProductListFormItems.datagridSupport;
			int currentRowIndex = dataGrid.CurrentCell.RowIndex;
			DataGridViewRow row = dataGrid.Rows[currentRowIndex];
			string supportDistance = row.Cells[ProductListFormItems.datagridSupport.Columns["supportDistance"].Index].Value?.ToString();
			string lineLength = row.Cells[ProductListFormItems.datagridSupport.Columns["lineLength"].Index].Value?.ToString();

			if (sender is DataGridViewComboBoxEditingControl comboBox)
			{
				string selectedOption = comboBox.SelectedItem?.ToString();
				string sap_code = string.Empty;
				foreach (SupportType item in this.supportTypes)
				{
					if (item.name.Equals(selectedOption))
					{
						sap_code = item.sap_code;
						break;
					}
				}
				if (!string.IsNullOrEmpty(selectedOption) && !string.IsNullOrEmpty(sap_code))
				{
					row.Cells[ProductListFormItems.datagridSupport.Columns["sapCode"].Index].Value = sap_code;
				}
				if (!string.IsNullOrEmpty(supportDistance) && !string.IsNullOrEmpty(lineLength))
				{
					row.Cells[ProductListFormItems.datagridSupport.Columns["count"].Index].Value = CalculateSupportCount(supportDistance, lineLength);
				}
			}
		}

	}
}
