/*
 * Flattens table data from a ListView, one or two DataGridViews, or string lists into delimited
 * text. It sends that text, with the plugin name, the build version and the client name, to a
 * host, then either shows the reply or opens it as a link. The constructor used sets ManagerType
 * and which source fields are filled. CreateQuantityFile then runs CreateColumnContent,
 * CreateRowContent and SentRequest in that order, and each step reads the text fields the previous
 * step filled. Headers are joined with "|", cells with "new_row" and rows with "end_row", and a
 * support grid's data travels in separate fields. The content fields are only ever appended to, so
 * a second CreateQuantityFile call on the same instance sends the earlier text with the new text
 * directly after it.
 */
using Busbar_2025.MaterialSkinFiles.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Reflection;
using System.Windows.Forms;

namespace Busbar_2025.Commands
{
    public class QuantityManager
    {
        /// <summary>
        /// Form that the snack bars are shown on, and that is brought to the front after a link is
        /// opened.
        /// </summary>
        MaterialForm materialForm;
        ListView ListView;
        DataGridView DataGridView;
        DataGridView SupportView;
        string Host;

        /// <summary>
        /// Filled only by the StringList constructor; the other constructors leave these lists
        /// empty.
        /// </summary>
        List<string> ColumnNames = new List<string>();
        List<List<string>> Rows = new List<List<string>>();

        /// <summary>
        /// Filled by the Create methods and read by SentRequest. They start empty and are never
        /// reset.
        /// </summary>
        string ColumnContent = string.Empty;
        string SupportColumnContent = string.Empty;
        string RowContent = string.Empty;
        string SupportRowContent = string.Empty;
        string PlugInName = string.Empty;
        /// <summary>
        /// When true, the reply is shown as a message; when false, it is opened as a link. The
        /// value is also sent to the host as "True" or "False".
        /// </summary>
        bool forOffer = false;

        /// <summary>
        /// Set by the constructor; it decides which source each Create method reads.
        /// </summary>
        QuantityManager.QuantityManagerType ManagerType;

        public enum QuantityManagerType
        {
            ListView, DataGridView, StringList
        }

        #region Constructors

        public QuantityManager(MaterialForm materialForm, ListView listView, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            this.ListView = listView;
            this.Host = host;
            this.ManagerType = QuantityManagerType.ListView;
            this.PlugInName = plugInName;
            this.forOffer = forOffer;
        }

        /// <summary>
        /// SupportView stays null here, which selects the single-grid branches.
        /// </summary>
        public QuantityManager(MaterialForm materialForm, DataGridView dataGridView, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            this.DataGridView = dataGridView;
            this.Host = host;
            this.ManagerType = QuantityManagerType.DataGridView;
            this.PlugInName = plugInName;
            this.forOffer = forOffer;
        }

        /// <summary>
        /// A non-null supportView makes the Create methods also fill SupportColumnContent and
        /// SupportRowContent.
        /// </summary>
        public QuantityManager(MaterialForm materialForm, DataGridView dataGridView, DataGridView supportView, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            this.DataGridView = dataGridView;
            this.SupportView = supportView;
            this.Host = host;
            this.ManagerType = QuantityManagerType.DataGridView;
            this.PlugInName = plugInName;
            this.forOffer = forOffer;
        }

        /// <summary>
        /// The lists are stored by reference, so changes the caller makes before CreateQuantityFile
        /// are included in the output.
        /// </summary>
        public QuantityManager(MaterialForm materialForm, List<string> columnNames, List<List<string>> rows, string plugInName, string host, bool forOffer)
        {
            this.materialForm = materialForm;
            ColumnNames = columnNames;
            Rows = rows;
            this.Host = host;
            this.ManagerType = QuantityManagerType.StringList;
            this.PlugInName = plugInName;
            this.forOffer = forOffer;
        }

        #endregion

        #region Methods

        string GetAssemblyVersion()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(assembly.Location);
            string versionString = version.ProductVersion.Replace(".", "");

            return versionString;
        }

        /// <summary>
        /// Builds the header text. For grids, only visible columns are written, but whether a "|"
        /// follows is decided by position among all columns. With visible A and B and a hidden last
        /// column C, the result is "A|B|".
        /// </summary>
        private void CreateColumnContent()
        {
            if (ManagerType.Equals(QuantityManagerType.ListView))
            {
                for (int i = 0; i < ListView.Columns.Count; i++)
                {
                    if (!i.Equals(ListView.Columns.Count - 1))
                    {
                        ColumnContent += ListView.Columns[i].Text + "|";
                    }
                    else
                    {
                        ColumnContent += ListView.Columns[i].Text;
                    }
                }
            }
            else if(ManagerType.Equals(QuantityManagerType.DataGridView) && SupportView != null) {
                for (int i = 0; i < DataGridView.Columns.Count; i++)
                {
                    if (DataGridView.Columns[i].Visible)
                    {
                        if (!i.Equals(DataGridView.Columns.Count - 1))
                        {
                            ColumnContent += DataGridView.Columns[i].HeaderText + "|";
                        }
                        else
                        {
                            ColumnContent += DataGridView.Columns[i].HeaderText;
                        }
                    }
                }

                for (int i = 0; i < SupportView.Columns.Count; i++)
                {
                    if (SupportView.Columns[i].Visible)
                    {
                        if (!i.Equals(SupportView.Columns.Count - 1))
                        {
                            SupportColumnContent += SupportView.Columns[i].HeaderText + "|";
                        }
                        else
                        {
                            SupportColumnContent += SupportView.Columns[i].HeaderText;
                        }
                    }
                }
            }
            else if(ManagerType.Equals(QuantityManagerType.DataGridView))
            {
                for (int i = 0; i < DataGridView.Columns.Count; i++)
                {
                    if (DataGridView.Columns[i].Visible)
                    {
                        if (!i.Equals(DataGridView.Columns.Count - 1))
                        {
                            ColumnContent += DataGridView.Columns[i].HeaderText + "|";
                        }
                        else
                        {
                            ColumnContent += DataGridView.Columns[i].HeaderText;
                        }
                    }
                }
            }
            else
            {
                // StringList mode: ["Type", "Qty"] gives "Type|Qty".
                for (int i = 0; i < ColumnNames.Count; i++)
                {
                    if (!i.Equals(ColumnNames.Count - 1))
                    {
                        ColumnContent += ColumnNames[i] + "|";
                    }
                    else
                    {
                        ColumnContent += ColumnNames[i];
                    }
                }
            }
        }

        /// <summary>
        /// Builds the cell text, with "new_row" between cells and "end_row" between rows. For
        /// example, rows [["A","2"],["B","3"]] give "Anew_row2end_rowBnew_row3".
        /// </summary>
        private void CreateRowContent()
        {
            if (ManagerType.Equals(QuantityManagerType.ListView))
            {
                for (int row = 0; row < ListView.Items.Count; row++)
                {
                    // SubItems[0] is the item's own text, so the first column is included.
                    for (int col = 0; col < ListView.Items[row].SubItems.Count; col++)
                    {
                        if (!col.Equals(ListView.Items[row].SubItems.Count - 1))
                        {
                            RowContent += ListView.Items[row].SubItems[col].Text + "new_row";
                        }
                        else
                        {
                            RowContent += ListView.Items[row].SubItems[col].Text;
                        }
                    }
                    if (!row.Equals(ListView.Items.Count - 1))
                    {
                        RowContent += "end_row";
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.DataGridView) && SupportView != null)
            {
                // Rows.Count also counts the placeholder row that a grid shows when users may add
                // rows.
                for (int row = 0; row < DataGridView.Rows.Count; row++)
                {
                    for (int col = 0; col < DataGridView.Columns.Count; col++)
                    {
                        if (DataGridView.Columns[col].Visible)
                        {
                            if (!col.Equals(DataGridView.Columns.Count - 1))
                            {
                                try
                                {
                                    // Convert.ToString turns a null cell value into "", so the
                                    // cell and its separator are still written.
                                    RowContent += Convert.ToString(DataGridView.Rows[row].Cells[col].Value) + "new_row";
                                }
                                catch
                                {
                                }
                                
                            }
                            else
                            {
                                try
                                {
                                    // For the last column, a null value makes ToString throw. The
                                    // catch then skips the cell, so nothing is appended for it.
                                    RowContent += DataGridView.Rows[row].Cells[col].Value.ToString();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (!row.Equals(DataGridView.Rows.Count - 1))
                    {
                        RowContent += "end_row";
                    }
                }

                // The support grid follows the same rules and writes into SupportRowContent.
                for (int row = 0; row < SupportView.Rows.Count; row++)
                {
                    for (int col = 0; col < SupportView.Columns.Count; col++)
                    {
                        if (SupportView.Columns[col].Visible)
                        {
                            if (!col.Equals(SupportView.Columns.Count - 1))
                            {
                                try
                                {
                                    SupportRowContent += Convert.ToString(SupportView.Rows[row].Cells[col].Value) + "new_row";
                                }
                                catch
                                {
                                }

                            }
                            else
                            {
                                try
                                {
                                    SupportRowContent += SupportView.Rows[row].Cells[col].Value.ToString();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (!row.Equals(SupportView.Rows.Count - 1))
                    {
                        SupportRowContent += "end_row";
                    }
                }
            }
            else if (ManagerType.Equals(QuantityManagerType.DataGridView))
            {
                for (int row = 0; row < DataGridView.Rows.Count; row++)
                {
                    for (int col = 0; col < DataGridView.Columns.Count; col++)
                    {
                        if (DataGridView.Columns[col].Visible)
                        {
                            if (!col.Equals(DataGridView.Columns.Count - 1))
                            {
                                try
                                {
                                    RowContent += Convert.ToString(DataGridView.Rows[row].Cells[col].Value) + "new_row";
                                }
                                catch
                                {
                                }

                            }
                            else
                            {
                                try
                                {
                                    RowContent += DataGridView.Rows[row].Cells[col].Value.ToString();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    if (!row.Equals(DataGridView.Rows.Count - 1))
                    {
                        RowContent += "end_row";
                    }
                }
            }
            else
            {
                // Each row's own count decides where its cells end, so rows may have different
                // lengths.
                for (int row = 0; row < Rows.Count; row++)
                {
                    for (int col = 0; col < Rows[row].Count; col++)
                    {
                        if (!col.Equals(Rows[row].Count - 1))
                        {
                            RowContent += Rows[row][col] + "new_row";
                        }
                        else
                        {
                            RowContent += Rows[row][col];
                        }
                    }
                    if (!row.Equals(Rows.Count - 1))
                    {
                        RowContent += "end_row";
                    }
                }
            }
        }

        /// <summary>
        /// Shows the column text and the row text in two separate message boxes.
        /// </summary>
        private void LogOfValues()
        {
            System.Windows.Forms.MessageBox.Show("Column Names : \n" + ColumnContent);
            System.Windows.Forms.MessageBox.Show("Rows : \n" + RowContent);
        }

        /// <summary>
        /// Builds one parameter string and sends it to Host through Helper.Sorgu. Only the client
        /// name is escaped, with null becoming "". The content fields, plugin name and version are
        /// inserted as they are, so their "|" separators are sent as typed.
        /// </summary>
        private void SentRequest()
        {
            string url = "key=YOUR_API_KEY&email=" + Uri.EscapeDataString(Busbar_2025.App.Client_Name ?? string.Empty) + "&columnContents=" + ColumnContent + "&rowContents=" + RowContent + "&plugIn=" + PlugInName + "|" + GetAssemblyVersion() +"&forOffer=" + forOffer.ToString() + "&supportColumnContent="+SupportColumnContent+"&supportRowContents="+SupportRowContent;
            string result = Helper.Sorgu(Host, url);

            // In offer mode the reply is only shown in a snack bar; otherwise it is treated as the
            // address of the generated file.
            if (forOffer)
            {
                MaterialSnackBar SnackBar = new MaterialSnackBar(result, 3000);
                SnackBar.Show(materialForm);
            }
            else
            {
                RedirectFile(result);
            }
        }

        /// <summary>
        /// Opens the reply through the shell only when it is an absolute http or https URI.
        /// Anything else, such as error text from the server, is shown in a snack bar instead.
        /// </summary>
        private void RedirectFile(string fileUrl)
        {
            try
            {
                Uri fileUri;
                if (string.IsNullOrWhiteSpace(fileUrl)
                    || !Uri.TryCreate(fileUrl.Trim(), UriKind.Absolute, out fileUri)
                    || (fileUri.Scheme != Uri.UriSchemeHttp && fileUri.Scheme != Uri.UriSchemeHttps))
                {
                    // fileUrl may be null on this path, so it is replaced with "" before it is
                    // shown.
                    MaterialSnackBar InvalidUrlMessage = new MaterialSnackBar(fileUrl ?? string.Empty, 3000);
                    InvalidUrlMessage.Show(materialForm);
                    return;
                }

                // UseShellExecute hands the URL to the system's default handler; without it,
                // Process.Start would try to run the URL as an executable.
                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    FileName = fileUri.AbsoluteUri,
                    UseShellExecute = true
                };

                Process.Start(processStartInfo);

                // Shown as soon as the shell has been asked to open the link, without waiting for
                // a download.
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar("Excel file downloaded to your pc", 3000);
                SnackBarMessage.Show(materialForm);

                materialForm.BringToFront();

            }
            catch (Exception exception)
            {
                // Any failure, including a failed launch, is shown as the full exception text.
                MaterialSnackBar SnackBarMessage = new MaterialSnackBar(exception.ToString(), 3000);
                SnackBarMessage.Show(materialForm);
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Public entry point; the three steps must run in this order, because each one reads what
        /// the previous one filled.
        /// </summary>
        public void CreateQuantityFile()
        {
            CreateColumnContent();
            CreateRowContent();
            SentRequest();
        }

        #endregion
    }
}
