/*
 * Downloads the interface images listed in a JSON object under a given key into a per-user Revit
 * add-in folder, then loads them back as WPF bitmaps. The constructor stores the JSON and key and
 * prepares the folder, creating it or deleting any files already in it. DownloadInterfaceImages
 * then fetches each listed image into that folder and records its file name. GenerateImage later
 * opens a file from the same folder by name.
 */
using Autodesk.Revit.Attributes;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Busbar_2025.Commands
{
    public class InterfaceImages
    {
        JObject Images;
        /// <summary>
        /// The folder path is built from the user name and Revit version held on App, so both must
        /// be set before this class is created.
        /// </summary>
        string downloadPath = @"C:\Users\" + Busbar_2025.App.userName_ + @"\AppData\Roaming\Autodesk\Revit\Addins\" + Busbar_2025.App.revitversion + @"\EAE Busbar\Images\InterfaceImages";
        string JKey = string.Empty;
        /// <summary>
        /// Holds bare file names in JSON order, one per entry, with duplicates kept.
        /// </summary>
        public List<string> imageNameList = new List<string>();
        public InterfaceImages(JObject JImages, string JObjectKey)
        {
            Images = JImages;
            JKey = JObjectKey;
            ImageDirectory(downloadPath);
        }

        /// <summary> Dışarıdan çekilecek resmin dışarıdaki url'sini ve bilgisayarda indirilecek adresi alıyor. WebClient'ın DownloadFile metodu ile bilgisayara aktarıyoruz.</summary>
        private void DownloadImage(string imageUrl, string imagesFolderPath)
        {
            try
            {
                WebClient webClient = new WebClient();
                string fileName = Path.GetFileName(imageUrl);
                string filePath = Path.Combine(imagesFolderPath, fileName);
                // Any failure is swallowed, so a missing image only leaves no file behind.
                webClient.DownloadFile(Helper.ServerUrl(imageUrl), filePath);
            }
            catch { }
        }
        /// <summary> Busbar plugininin interface görselleri sunucudan dosya olarak dışarıda bir yere aktarılıyor </summary> 
        public void DownloadInterfaceImages()
        {
            foreach (JToken item in Images[JKey])
            {
                // Strips the file name from the picture path, so "img/btn/x.png" gives "img/btn/".
                // The download URL becomes "img/btn/2025/x.png", the file is saved as x.png, and
                // "x.png" is added to the list.
                string imageDirectory = ((string)item["button_picture"]).Replace(((string)item["button_picture"]).Split('/').Last(), "");
                string downloadImageUrl = imageDirectory + "2025/" + ((string)item["button_picture"]).Split('/').Last();
                DownloadImage(downloadImageUrl, downloadPath);
                // The name is recorded even if the download failed.
                imageNameList.Add(((string)item["button_picture"]).Split('/').Last().ToString());
            }
        } /// <summary> Görsel indirirken görsel klasörünün içini boşaltan metot.</summary>
        private void ImageDirectory(string dirpath)
        {
            if (!Directory.Exists(dirpath))
            {
                Directory.CreateDirectory(dirpath);
            }
            else
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirpath);
                // Only files are removed; subfolders stay, and files that cannot be deleted are
                // skipped silently.
                if (dirInfo.GetFiles().Length != 0)
                {
                    foreach (FileInfo fileItem in dirInfo.GetFiles())
                    {
                        try
                        {
                            fileItem.Delete();
                        }
                        catch { }
                    }
                }
            }
        }

        public BitmapImage GenerateImage(string ImageName)
        {
            // Accepts a bare name or a path and keeps only the last segment, so "img/btn/x.png"
            // resolves to the download folder plus "/x.png".
            return new BitmapImage(new Uri(downloadPath + "/" + ImageName.Split('/').Last().ToString(), UriKind.Absolute));
        }
    }
}
