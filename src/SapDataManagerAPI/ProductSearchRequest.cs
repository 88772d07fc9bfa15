/*
 * Search criteria, all as strings. `AnmaAkimi` is a string here but `int?` in `ElementJsonDatas`,
 * so callers must convert it.
 */
namespace Busbar_2025.SapDataManagerAPI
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
