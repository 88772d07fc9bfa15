/*
 * Holds the dimensions of the panel connection being edited in static properties that any caller
 * can read. SetParameters fills them from text input and ResetParameters sets them back to zero.
 */
using Busbar_2025.UserForms;
using System;

namespace Busbar_2025.Commands
{
    public static class PanelConnectionsParameters
    {
        public static double FlangeHeight { get; set; }
        public static double FlangeWidth { get; set; }
        public static double LegBetween { get; set; }
        public static double LegLength { get; set; }
        public static double Flag { get; set; }
        public static double Length { get; set; }
        public static double Round { get; set; }
        public static double Cresent { get; set; }
        public static ElementEditForm_ForPanelCons.PanelTypes pType { get; set; }

        public static void SetParameters(
            ElementEditForm_ForPanelCons.PanelTypes pType,
            string flangeHeight,
            string flangeWidth,
            string legBetween,
            string legLength,
            string length,
            string flag)
        {
            FlangeHeight = Convert.ToDouble(flangeHeight);
            FlangeWidth = Convert.ToDouble(flangeWidth);
            LegBetween = Convert.ToDouble(legBetween);
            LegLength = Convert.ToDouble(legLength);
            // The pType argument only chooses which fields the length and flag strings fill; the
            // same length text becomes Length, Round or Cresent. Fields the chosen case skips keep
            // their earlier values. Example: Yuvarlak with length "40" and flag "5" sets Round to
            // 40 and Flag to 5 and leaves Length untouched.
            switch (pType)
            {
                case ElementEditForm_ForPanelCons.PanelTypes.Uzunluk:
                    Length = Convert.ToDouble(length);
                    break;

                case ElementEditForm_ForPanelCons.PanelTypes.Yuvarlak:
                    Round = Convert.ToDouble(length);
                    Flag = Convert.ToDouble(flag);
                    break;

                case ElementEditForm_ForPanelCons.PanelTypes.Ay:
                    Cresent = Convert.ToDouble(length);
                    Flag = Convert.ToDouble(flag);
                    break;

                default:
                    break;
            }
        }

        public static void ResetParameters()
        {
            FlangeHeight = 0;
            FlangeWidth = 0;
            LegBetween = 0;
            LegLength = 0;
            Flag = 0;
            Length = 0;
            Round = 0;
            Cresent = 0;
            pType = ElementEditForm_ForPanelCons.PanelTypes.Uzunluk;
        }
    }
}
