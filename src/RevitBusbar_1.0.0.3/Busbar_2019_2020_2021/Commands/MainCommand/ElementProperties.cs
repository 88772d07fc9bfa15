using Autodesk.Revit.DB;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Revit element özelliklerini yöneten sınıf
    /// </summary>
    internal class ElementProperties
    {
        // Sonraki element ID'si
        public ElementId nextElementId;

        // Önceki element
        public Element prevElement;

        // Sonraki bağlantı noktası
        public XYZ nextConOrgin;

        // Önceki bağlantı noktası
        public XYZ prevConOrgin;

        // Önceki elementin X ekseni
        public XYZ basisX_prev;

        // Önceki elementin Y ekseni
        public XYZ basisY_prev;

        // Önceki elementin Z ekseni
        public XYZ basisZ_prev;

        // Akım yönü değeri
        public int deger;

        /// <summary>
        /// ElementProperties sınıfı için yapıcı metod
        /// </summary>
        /// <param name="element">Başlangıç elementi</param>
        /// <param name="nextElement">Sonraki element</param>
        public ElementProperties(Element element, Element nextElement)
        {
            // Elementin konnektörlerini al
            foreach (Connector connector in Helper.GetConnectors(element))
            {
                // Konnektörün bağlı olup olmadığını kontrol et
                if (connector.IsConnected)
                {
                    // Bağlantılı tüm konnektörleri al
                    ConnectorSet cs = connector.AllRefs;
                    // AllRefs can also list a connector owned by this same element, which is why
                    // the owner is compared with element below.
                    ConnectorSetIterator csi = cs.ForwardIterator();

                    // Her bir bağlantıyı kontrol et
                    while (csi.MoveNext())
                    {
                        Connector conn = csi.Current as Connector;

                        // Kendi elementimizi atla
                        if (element.Id == conn.Owner.Id)
                        {
                            continue;
                        }
                        else
                        {
                            // Bağlantı noktası bizim sonraki elementimiz mi kontrol et
                            if (conn.Owner.Id == nextElement.Id)
                            {
                                // Only a reference owned by nextElement is kept, so prevElement
                                // ends up being nextElement itself. If several connectors reach
                                // it, the last match wins.
                                prevElement = conn.Owner;
                                prevConOrgin = conn.Origin;
                                // Akım yönü parametresini al
                                deger = conn.Owner.LookupParameter("Electric current direction").AsInteger();
                            }
                        }
                    }
                }
            }

            // Eğer önceki element bulunmadıysa işlemi sonlandır
            if (prevElement == null) return;

            // Sonraki element ID'sini sakla
            nextElementId = nextElement.Id;

            // Önceki elementin transformasyonunu al
            Transform transform = ((Instance)prevElement).GetTransform();
            basisX_prev = transform.BasisX;
            basisY_prev = transform.BasisY;
            basisZ_prev = transform.BasisZ;

            // Bağlantı noktası varsa transformasyon orijinini al
            if (prevConOrgin == null)
                return;

            // This replaces the connector point with the instance origin. After construction
            // prevConOrgin holds the transform origin, not the connection point.
            prevConOrgin = transform.Origin;
        }

        /// <summary>
        /// Akım yönüne göre vektörün yönünü döndürür
        /// </summary>
        /// <returns>Yönlendirilmiş vektör</returns>
        public XYZ Dirtok()
        {
            // Only a value of 1 keeps the X axis. Any other value, including 0, reverses it.
            return deger == 1 ? basisX_prev : -basisX_prev;
        }

        /// <summary>
        /// Akım yönünü tersine çevirir
        /// </summary>
        /// <param name="e">Element</param>
        public void Invers_tok(Element e)
        {
            // Akım yönü parametresini bul
            Parameter param = e.LookupParameter("Electric current direction");

            // Parametre null ise veya sadece okunabilirse işlemi sonlandır
            if (param == null || param.IsReadOnly) return;

            // Değeri tersine çevir (1 ise 0, 0 ise 1 yap)
            deger = 1 - deger;

            // Yeni değeri parametreye ata
            param.Set(deger);
        }

    }
}
