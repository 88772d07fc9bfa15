using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Geçiş açılarını yönetmek için kullanılan sınıf
    /// </summary>
    public class TransitionAngleController
    {
        // Sınıfın açık bir transaction içinde çalışıp çalışmadığı
        private bool isClassInsideTransaction = false;
        // Revit document referansı
        private Autodesk.Revit.DB.Document document = null;
        // Revit UI document referansı
        private Autodesk.Revit.UI.UIDocument uiDoc = null;
        // Etkileşim kurulacak element referansı
        private Autodesk.Revit.DB.Element element = null;

        /// <summary>
        /// TransitionAngleController sınıfı için yapıcı metod
        /// </summary>
        /// <param name="document">Revit document</param>
        /// <param name="uiDoc">Revit UI document</param>
        /// <param name="element">Revit element</param>
        /// <param name="isClassInsideTransaction">Sınıfın transaction içinde olup olmadığı</param>
        public TransitionAngleController(Autodesk.Revit.DB.Document document, UIDocument uiDoc, Autodesk.Revit.DB.Element element, bool isClassInsideTransaction)
        {
            this.document = document;
            this.uiDoc = uiDoc;
            this.element = element;
            // When true, the caller already holds an open transaction. Revit refuses to start a
            // second Transaction while one is open, so no new one is created in that case.
            this.isClassInsideTransaction = isClassInsideTransaction;
        }

        /// <summary>
        /// Belirtilen element ile ilişkili tüm geçiş açılarını kaldırır
        /// </summary>
        public void RemoveTransitions()
        {
            // Element ile bağlantılı tüm elementleri al
            List<Autodesk.Revit.DB.Element> allElements = LineProps.GetAllConnectedElements(element);
            // Every failure ends up swallowed here and the caller gets no signal. On the
            // standalone path, an exception before Commit leaves the transaction uncommitted, and
            // disposing it rolls back all deletions.
            try
            {
                List<Autodesk.Revit.DB.Element> transitionAngleElements = new List<Element>();

                // All transitions are gathered before anything is deleted, so the scan only runs
                // over elements that still exist.
                for (int i = 0; i < allElements.Count; i++)
                {
                    // Element bir family instance mı kontrol et
                    bool isFamilyInstance = LineProps.ElementIsFamilyInstance(allElements[i]);
                    if (isFamilyInstance)
                    {
                        // Family instance'a dönüştür
                        Autodesk.Revit.DB.FamilyInstance famInstance = (Autodesk.Revit.DB.FamilyInstance)allElements[i];
                        // Geçiş açısı olup olmadığını kontrol et
                        if (LineProps.ElementIsTransitionAngle(famInstance))
                        {
                            // Geçiş açısı ise listeye ekle
                            transitionAngleElements.Add(famInstance);
                        }
                    }
                }

                // Geçiş açıları varsa
                if (transitionAngleElements.Count > 0)
                {
                    // Eğer sınıf transaction içindeyse
                    if (isClassInsideTransaction)
                    {
                        // Tüm geçiş açılarını işle
                        for (int i = 0; i < transitionAngleElements.Count; i++)
                        {
                            // Each transition has its own try, so one failure does not stop the
                            // others.
                            try
                            {
                                // Geçiş açısını al
                                Autodesk.Revit.DB.Element transitionElement = transitionAngleElements[i];
                                // Geçiş açısına bağlı elementleri al
                                List<Autodesk.Revit.DB.Element> elementsToBeConnected = LineProps.ConnectedElements(transitionElement);

                                // Geçiş açısını sil
                                document.Delete(transitionElement.Id);
                                // The neighbours were read before Delete because the connections
                                // disappear with the element. Regenerating applies the deletion
                                // before the two remaining ends are reconnected, which happens
                                // only when exactly two neighbours were found.
                                document.Regenerate();

                                // Sadece iki bağlantı varsa (A - D)
                                if (elementsToBeConnected.Count.Equals(2))
                                {
                                    // Elementleri birbirine bağla
                                    LineProps.ConnectElements(elementsToBeConnected.First(), elementsToBeConnected.Last());
                                }
                            }
                            catch
                            {
                                // Hata durumunda sessizce devam et
                            }
                        }

                        // Hareket ettir (yeniden bağlantı sağlamak için)
                        LineProps.MoveForwardAndBack(document, allElements.FirstOrDefault());
                        // Dökümanı yeniden oluştur
                        document.Regenerate();
                    }
                    else
                    {
                        // Transaction oluştur
                        using (Transaction transaction = new Transaction(document, "Deleting Transactions"))
                        {
                            // Transaction başlat
                            transaction.Start();

                            // Tüm geçiş açılarını işle
                            for (int i = 0; i < transitionAngleElements.Count; i++)
                            {
                                // Each transition has its own try, so one failure does not stop
                                // the others.
                                try
                                {
                                    // Geçiş açısını al
                                    Autodesk.Revit.DB.Element transitionElement = transitionAngleElements[i];
                                    // Geçiş açısına bağlı elementleri al
                                    List<Autodesk.Revit.DB.Element> elementsToBeConnected = LineProps.ConnectedElements(transitionElement);

                                    // Geçiş açısını sil
                                    document.Delete(transitionElement.Id);
                                    // Same order as above: read the neighbours, delete,
                                    // regenerate, then reconnect only when there are exactly two.
                                    document.Regenerate();

                                    // Sadece iki bağlantı varsa (A - D)
                                    if (elementsToBeConnected.Count.Equals(2))
                                    {
                                        // Elementleri birbirine bağla
                                        LineProps.ConnectElements(elementsToBeConnected.First(), elementsToBeConnected.Last());
                                    }
                                }
                                catch
                                {
                                    // Hata durumunda sessizce devam et
                                }
                            }

                            // Hareket ettir (yeniden bağlantı sağlamak için)
                            LineProps.MoveForwardAndBack(document, allElements.FirstOrDefault());
                            // Dökümanı yeniden oluştur
                            document.Regenerate();

                            // Transaction'ı commit et
                            transaction.Commit();
                        }
                    }
                }
            }
            catch
            {
                // Hata durumunda sessizce devam et
            }
        }
    }
}
