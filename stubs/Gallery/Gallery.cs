// Stand-in for the device photo gallery: writes each image file into a folder
// (default <Application.persistentDataPath>/Gallery) and reports failure when it cannot.
using System;
using System.IO;
using UnityEngine;

namespace GalleryService
{
    public static class Gallery
    {
        private static string _folder;

        /// <summary>
        /// Where images go; null or empty means the default folder.
        /// </summary>
        public static string Folder
        {
            get { return string.IsNullOrEmpty(_folder) ? Path.Combine(Application.persistentDataPath, "Gallery") : _folder; }
            set { _folder = value; }
        }

        public static bool SaveImage(byte[] bytes, string fileName)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllBytes(Path.Combine(Folder, fileName), bytes);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("[Gallery] " + e.Message);
                return false;
            }
        }
    }
}
