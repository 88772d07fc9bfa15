using Busbar_2019_2020_2021.UserForms;
using System;

namespace Busbar_2019_2020_2021.Commands
{

    /// <summary>
    /// PanelConnections sınıfında bulunan "CreateInstance" metodunda seçilen panelin yüksekliği, genişliği, bacak arası, bacak uzunluğu, tipi ve diğer özelliklerini parametrik olarak düzenlemek amacıyla
    /// burada tanımlanmıştır.
    /// Ayrıca eklentide kullanılacak özellikleri ve tipleri buradan çekiliyor.
    /// </summary>
    public static class PanelConnectionsParameters
    {
        /// <summary>
        /// These are static, so values carry over between forms until ResetParameters is called.
        /// </summary>
        public static double FlangeHeight { get; set; }
        public static double FlangeWidth { get; set; }
        public static double LegBetween { get; set; }
        public static double LegLength { get; set; }
        public static double Flag { get; set; }
        public static double Length { get; set; }
        public static double Round { get; set; }
        public static double Cresent { get; set; }
        public static ElementEditForm_ForPanelCons.PanelTypes pType { get; set; }

        /// <summary>
        /// Kullanıcı arayüzünde herhangi bir panel türü seçildiğinde panelin tipine göre textbox textlerini gelen var olan "parameters" değişkeninden alarak parametre değerlerini güncelleyen metottur.
        /// Parametre değerleri "PanelConnectionsParameters.cs" adlı sınıfta bulunmaktadır.
        /// <param name="flangeHeight"></param> Panelin yüksekliği
        /// <param name="flangeWidth"></param> Panelin genişliği
        /// <param name="legBetween"></param> Panelin bacakları arasındaki mesafe
        /// <param name="legLength"></param> Panelin bacak uzunluğu
        /// <param name="length"></param> Panelin uzunluğu
        /// <param name="flag"></param> Panel Connectionsda çift delikli olan ve olmayan parçaları ayrıt ediyor. Bu bir true false bool değeridir.
        /// </summary>
        public static void SetParameters(ElementEditForm_ForPanelCons.PanelTypes pType, string flangeHeight, string flangeWidth, string legBetween, string legLength, string length, string flag)
        {

            FlangeHeight = System.Convert.ToDouble(flangeHeight);
            FlangeWidth = System.Convert.ToDouble(flangeWidth);
            LegBetween = System.Convert.ToDouble(legBetween);
            LegLength = System.Convert.ToDouble(legLength);

            // One length string goes to a different property per type: Uzunluk sets Length,
            // Yuvarlak sets Round, Ay sets Cresent. Flag is set only for the last two. Everything
            // else keeps its old value, and the pType property is not assigned here.
            switch (pType)
            {
                case ElementEditForm_ForPanelCons.PanelTypes.Uzunluk:
                    Length = System.Convert.ToDouble(length);
                    break;
                case ElementEditForm_ForPanelCons.PanelTypes.Yuvarlak:
                    Round = System.Convert.ToDouble(length);
                    Flag = System.Convert.ToDouble(flag);
                    break;
                case ElementEditForm_ForPanelCons.PanelTypes.Ay:
                    Cresent = System.Convert.ToDouble(length);
                    Flag = System.Convert.ToDouble(flag);
                    break;
            }
        }

        /// <summary>
        /// Zeroes every value and restores Uzunluk as the default type.
        /// </summary>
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
            pType = ElementEditForm_ForPanelCons.PanelTypes.Uzunluk; // Sıfırlarken Default olarak atanacak tip
        }
    }
}
