/*
 * Creates one centered text note in the active view and styles the document's default text note
 * type around it. Create first shrinks the type's text size, sizes the note's width from the label
 * length, and places the note at the midpoint of the two given points. It then sets the type's
 * color, background and font. Because these are type parameters, the changes reach every note that
 * uses the default type. A step that cannot be applied shows a dialog, and every such step except
 * the color one then returns null.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;

namespace Busbar_2025.Commands.App.UI
{
    public class TextNoteManager
    {
        private string textName;
        private XYZ StartPoint;
        private XYZ EndPoint;
        private Document document;
        private Autodesk.Revit.DB.Color textColor;

        public TextNoteManager(string textName, XYZ startPoint, XYZ endPoint, Autodesk.Revit.DB.Document document,Autodesk.Revit.DB.Color textColor)
        {
            this.textName = textName;
            this.StartPoint = startPoint;
            this.EndPoint = endPoint;
            this.document = document;
            this.textColor =textColor;
        }

        public TextNote Create()
        {
            var noteCenter = (StartPoint + EndPoint) / 2;
            var defaultText = document.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
            // The default type id comes from the document; if that id does not resolve to a
            // TextNoteType, no note is created.
            if (document.GetElement(defaultText) is TextNoteType textNoteType)
            {
                Autodesk.Revit.DB.Parameter textSizeParam = textNoteType.get_Parameter(BuiltInParameter.TEXT_SIZE);

                if (textSizeParam != null && !textSizeParam.IsReadOnly)
                {
                    // The size is written before the width is worked out, because the width
                    // calculation reads it back from the same parameter.
                    double newTextSize = 0.0018;


                    textSizeParam.Set(newTextSize);
                }
                else
                {
                    TaskDialog.Show("Error", "The Text Size parameter is not available or read-only.");
                    return null;
                }



                double textSize = textSizeParam.AsDouble();
                double adjustFactor = 0.9;
                // Width allows 0.9 of the text size per character: a 3-letter label at size 0.0018
                // gives 3 × 0.0018 × 0.9 = 0.00486, which is then clamped into the allowed range
                // for this type.
                double textWidth = textName.Length * textSize * adjustFactor;

                var minWidth=Autodesk.Revit.DB.TextElement.GetMinimumAllowedWidth(document, defaultText);
                var maxWidth = Autodesk.Revit.DB.TextElement.GetMaximumAllowedWidth(document, defaultText);

                if (textWidth < minWidth)
                    textWidth = minWidth;

                else if(textWidth > maxWidth)
                    textWidth = maxWidth;


                var textNoteOpt = new TextNoteOptions(defaultText)
                {
                    HorizontalAlignment = HorizontalTextAlignment.Center,
                    VerticalAlignment = VerticalTextAlignment.Middle,
                };

                // The note uses the default type id, so the style changes below apply to it as
                // well.
                var textNote = TextNote.Create(document, document.ActiveView.Id, noteCenter, textWidth, textName, textNoteOpt);


                Autodesk.Revit.DB.Parameter textColorParam = textNoteType.get_Parameter(BuiltInParameter.LINE_COLOR);

                if (textColorParam != null && !textColorParam.IsReadOnly)
                {
                    // Convert the Color to an integer
                    int colorValue = textColor.Red | (textColor.Green << 8) | (textColor.Blue << 16);
                    // The integer packs red in the low byte, green in the next byte and blue above
                    // that, so Red 1, Green 2, Blue 3 gives 1 + 512 + 196608 = 197121.
                    textColorParam.Set(colorValue);
                }
                else
                {
                    TaskDialog.Show("Error", "The Text Color parameter is not available or read-only.");
                }


                Autodesk.Revit.DB.Parameter textBackground = textNoteType.get_Parameter(BuiltInParameter.TEXT_BACKGROUND);
                if (textBackground != null && !textBackground.IsReadOnly)
                {
                    

                    int backgroundValue = 1;
                    textBackground.Set(backgroundValue);
                }

                else
                {
                    TaskDialog.Show("Error", "The Text Background parameter is not available or read-only.");
                    return null;
                }

                Autodesk.Revit.DB.Parameter textFontName = textNoteType.get_Parameter(BuiltInParameter.TEXT_FONT);
                if (textFontName != null && !textFontName.IsReadOnly)
                {
                    var fontName = "Roboto";


                    textFontName.Set(fontName);
                }

                else
                {
                    TaskDialog.Show("Error", "The Text Font parameter is not available or is read-only.");
                    return null;
                }






                return textNote;
            }
            else
            {
                TaskDialog.Show("Error", "TextNoteType could not be retrieved.");
                return null;
            }
        }
    }
}
