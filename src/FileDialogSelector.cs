/*
 * Returns a file path, either from a one-shot override set through the static methods or by
 * showing an open-file dialog filtered to JSON. The override is static, so one set call affects
 * the next `GetFilePath` call on any instance. The first call consumes it. Cancelling the dialog
 * yields an empty string, not null.
 */
namespace Busbar_2025.EasyBusbarEntegration
{
    using System;
    using System.Windows.Forms;

    public class FileDialogSelector
    {
        /// <summary>
        /// Shared by all instances; null or empty means no override is pending.
        /// </summary>
        private static string _mockedFilePath;

        public static void SetMockedFilePath(string filePath)
        {
            _mockedFilePath = filePath;
        }

        public static void ClearMockedFilePath()
        {
            _mockedFilePath = null;
        }

        public string GetFilePath()
        {
            // Eğer mock edilmiş bir dosya yolu varsa, onu döndür
            if (!string.IsNullOrEmpty(_mockedFilePath))
            {
                string path = _mockedFilePath;
                // Cleared on read so that only the very next call gets the override and later
                // calls fall back to the dialog.
                _mockedFilePath = null; // Kullanıldıktan sonra temizle
                return path;
            }

            // Gerçek dosya seçim işlemi
            string filePath = string.Empty;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            openFileDialog.Filter = "JSON files (*.json)|*.json|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                filePath = openFileDialog.FileName;
            }

            // Stays `string.Empty` when the user closes or cancels the dialog, so callers should
            // test for empty rather than null.
            return filePath;
        }
    }
}
