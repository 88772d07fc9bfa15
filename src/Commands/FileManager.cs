using System;
using System.IO;

namespace Busbar_2019_2020_2021.Commands
{
    /// <summary>
    /// Each method opens and closes the file on its own, and nothing is held between calls.
    /// </summary>
    public class FileManager
    {
        public string FilePath { get; private set; }

        public FileManager(string filePath)
        {
            FilePath = filePath;
        }

        // Dosya yoksa oluştur
        public void CreateFileIfNotExists()
        {
            if (!File.Exists(FilePath))
            {
                using (File.CreateText(FilePath))
                {
                    // Dosya oluşturuluyor
                }
            }
        }

        // Dosyadaki verileri tamamen temizle
        public void ClearFileContent()
        {
            // Append false truncates an existing file and creates a missing one.
            using (StreamWriter writer = new StreamWriter(FilePath, false)) // false: Üzerine yaz
            {
                writer.Write(""); // Boş string yazarak temizle
            }
        }

        // Dosyaya içerik yaz
        public void WriteToFile(string content)
        {
            // Truncating first and then appending leaves the file holding exactly content.
            ClearFileContent();

            using (StreamWriter writer = new StreamWriter(FilePath, true)) // true: Üzerine ekleme yap (Append: Buraya ekleme yap)
            {
                writer.Write(content);
            }
        }

        /// <summary>
        /// Creating the file first makes a missing file read as an empty string. Any read error
        /// returns null, so callers must handle both.
        /// </summary>
        public string ReadFromFile()
        {
            CreateFileIfNotExists(); // Önce dosyanın var olduğundan emin olun

            try
            {
                using (StreamReader reader = new StreamReader(FilePath))
                {
                    string content = reader.ReadToEnd();
                    return content; // Okunan içeriği geri döndür
                }
            }
            catch (Exception ex)
            {
                // Hata durumunda null veya boş bir string döndürebilirsiniz
                return null;
            }
        }
    }
}
