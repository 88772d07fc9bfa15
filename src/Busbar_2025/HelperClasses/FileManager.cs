using System;
using System.IO;

namespace Busbar_2025.Commands
{
    /// <summary>
    /// Text storage for the whole file at FilePath; every write replaces all of its content.
    /// </summary>
    public class FileManager
    {
        public string FilePath { get; private set; }

        public FileManager(string filePath)
        {
            FilePath = filePath;
        }

        // Dosyanın var olup olmadığını kontrol et ve yoksa oluştur
        public void CreateFileIfNotExists()
        {
            if (!File.Exists(FilePath))
            {
                // The using disposes the new writer at once, so the file is not left open.
                using (File.CreateText(FilePath)) { }
            }
        }

        // Dosyayı içeriğini temizle
        public void ClearFileContent()
        {
            using (StreamWriter writer = new StreamWriter(FilePath, false))
            {
                writer.Write("");
            }
        }

        // Dosyaya içerik yaz ve daha önce yazılanları sil
        public void WriteToFile(string content)
        {
            // Clearing first and then appending makes every call an overwrite.
            ClearFileContent();
            using (StreamWriter writer = new StreamWriter(FilePath, true))
            {
                writer.Write(content);
            }
        }

        // Dosyadan içerik oku
        public string ReadFromFile()
        {
            // Dosyanın var olup olmadığını kontrol et ve yoksa oluştur
            CreateFileIfNotExists();
            // Because the file is created beforehand, a missing file reads as an empty string.
            // Null comes only from a failed read.
            try
            {
                using (StreamReader reader = new StreamReader(FilePath))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
