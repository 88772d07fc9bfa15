using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using Color = System.Drawing.Color;
using OperationCanceledException = Autodesk.Revit.Exceptions.OperationCanceledException;

namespace Busbar_2025.UserForms
{
    /// <summary>Recolour: a colour to give a busbar line in the active view, or its own colours back (Reset).</summary>
    public class ColorChanger : MaterialForm
    {
        private readonly ExternalEvent colorEvent;
        private readonly Panel colorPanel = new Panel { Dock = DockStyle.Top, Height = 40 };
        private readonly MaterialButton chooseButton = new MaterialButton { Dock = DockStyle.Top, Text = "Choose Colour" };
        private readonly MaterialButton recolorButton = new MaterialButton { Dock = DockStyle.Bottom, Text = "Recolor Line" };
        private readonly MaterialButton resetButton = new MaterialButton { Dock = DockStyle.Bottom, Text = "Reset Colour" };

        public ColorChanger(ExternalEvent colorEvent, UIApplication uiapp)
        {
            this.colorEvent = colorEvent;
            Name = nameof(ColorChanger);
            Text = Language.Query("Recolor");
            Size = new Size(300, 220);
            colorPanel.BackColor = ColorEvent.Color;
            Controls.Add(chooseButton);
            Controls.Add(colorPanel);
            Controls.Add(resetButton);
            Controls.Add(recolorButton);
            chooseButton.Click += (sender, e) =>
            {
                using (var dialog = new ColorDialog { Color = ColorEvent.Color })
                    if (dialog.ShowDialog() == DialogResult.OK)
                        colorPanel.BackColor = ColorEvent.Color = dialog.Color;
            };
            recolorButton.Click += (sender, e) => Raise(false);
            resetButton.Click += (sender, e) => Raise(true);
        }

        private void Raise(bool setDefault)
        {
            ColorEvent.SetDefault = setDefault;
            colorEvent.Raise();
        }
    }

    /// <summary>Picks a busbar element and sets the colour chosen in ColorChanger on its whole line in the active view
    /// (LineProps.SetElementColor), or clears the line's overrides.</summary>
    public class ColorEvent : IExternalEventHandler
    {
        public static Color Color = Color.Red;
        public static bool SetDefault;

        public void Execute(UIApplication app)
        {
            UIDocument uidoc = app.ActiveUIDocument;
            Document doc = uidoc.Document;
            Element picked;
            try
            {
                picked = doc.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
            }
            catch (OperationCanceledException)
            {
                return;
            }
            if (!Helper.ElementControl(picked))
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), Language.Query("Please Select a Line which created by the VELVEREN Bubar PlugIn!"), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                return;
            }
            List<Element> line = LineProps.GetAllConnectedElements(picked);
            using (Transaction transaction = new Transaction(doc, "Recolor"))
            {
                transaction.Start();
                foreach (Element element in line)
                    LineProps.SetElementColor(doc, element, new Autodesk.Revit.DB.Color(Color.R, Color.G, Color.B), SetDefault);
                transaction.Commit();
            }
        }

        public string GetName() => "Recolor";
    }
}
