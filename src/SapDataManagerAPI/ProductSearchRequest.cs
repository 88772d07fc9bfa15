namespace Busbar_2019_2020_2021.SapDataManagerAPI
{
    public class ProductSearchRequest
    {
        public string ModulKodu { get; set; }        
        public string IletkenCinsi { get; set; }     
        public string AkimTanimi { get; set; }       
        public string AnmaAkimi { get; set; }        
        public string IletkenSayisi { get; set; }    
    }
}
