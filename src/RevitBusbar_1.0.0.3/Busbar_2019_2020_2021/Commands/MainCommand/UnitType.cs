using System;
using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Revit birim tiplerini yöneten sınıf
    /// </summary>
    internal class UnitType
    {
        // Birim dönüşüm faktörü
        public double UnitFactor { get; set; }

        // Revit dokümanı
        Document doc;

        /// <summary>
        /// UnitType sınıfı için yapıcı metod
        /// </summary>
        /// <param name="_doc">Revit dokümanı</param>
        public UnitType(Document _doc)
        {
            doc = _doc;
            // The factor is computed only once. Later changes to the document units do not update
            // it.
            CalculateUnitFactor();
        }

        /// <summary>
        /// Duct boyutlarını milimetre cinsine ayarlar
        /// </summary>
        /// <param name="_doc">Revit dokümanı</param>
        public static void SetDuctSizeMilimeters(Document _doc)
        {
            // Transaction oluştur
            Transaction t = new Transaction(_doc, "Unit Type");
            // Starting a transaction throws if one is already open, so this must not be called
            // from inside one. Commit runs even when SetUnits fails, committing an unchanged
            // document.
            t.Start();

            // Birimleri al
            Units units = _doc.GetUnits();
            try
            {
                // Format seçeneklerini oluştur
                FormatOptions fo = new FormatOptions();
                // Varsayılan kullanımını devre dışı bırak
                fo.UseDefault = false;
                // Birim olarak MILLIMETERS'ı ayarla
                fo.DisplayUnits = DisplayUnitType.DUT_MILLIMETERS;

                // Kanal boyutu birimlerini ayarla
                units.SetFormatOptions(Autodesk.Revit.DB.UnitType.UT_HVAC_DuctSize, fo);

                // Yeni birimleri dokümana uygula
                _doc.SetUnits(units);
            }
            catch (Exception)
            {
                // Hata durumunda herhangi bir işlem yapma
            }

            // Transaction'ı onayla
            t.Commit();
        }

        /// <summary>
        /// Birim dönüşüm faktörünü hesaplar
        /// </summary>
        private void CalculateUnitFactor()
        {
            // Dokümanın mevcut birim ayarlarını al
            DisplayUnitType duType = doc.GetUnits().GetFormatOptions(Autodesk.Revit.DB.UnitType.UT_Length).DisplayUnits;

            // Birim tipine göre dönüşüm faktörünü ayarla
            switch (duType)
            {
                // Every branch yields 304.8 because Revit stores lengths internally in decimal
                // feet whatever the display unit is. For example, an internal 2.0 becomes 2.0 ×
                // 304.8 = 609.6 mm.
                case DisplayUnitType.DUT_DECIMAL_FEET:
                    UnitFactor = 304.8;  // Feet to mm conversion
                    break;
                case DisplayUnitType.DUT_DECIMAL_INCHES:
                    UnitFactor = 304.8;  // Feet to mm conversion
                    break;
                case DisplayUnitType.DUT_METERS:
                    UnitFactor = 304.8;  // Feet to mm conversion
                    break;
                case DisplayUnitType.DUT_CENTIMETERS:
                    UnitFactor = 304.8;  // Feet to mm conversion  
                    break;
                case DisplayUnitType.DUT_MILLIMETERS:
                    UnitFactor = 304.8;  // Feet to mm conversion 
                    break;
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES:
                    UnitFactor = 304.8;  // feet to mm conversion   
                    break;
                default:
                    UnitFactor = 304.8;  // Feet to mm conversion
                    break;
            }
        }


    }
}
