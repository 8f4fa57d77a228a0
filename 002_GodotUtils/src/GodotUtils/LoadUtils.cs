/*
 * Loads images and textures from file paths, returning null when a file does not exist. It also
 * batch-loads every PNG that DirUtils.GetFilePathes returns for a folder, either as an array in
 * the returned order or as a dictionary keyed by file name without extension.
 */
using Godot;
using System.IO;
using System.Collections.Generic;
using Utils;


namespace GodotUtils
{
    public static class LoadUtils
    {
        public static Image LoadImage(string path)
        {
            // The check goes through System.IO, so the path must be one the operating system can
            // resolve.
            if (!File.Exists(path))
                return null;

            return Image.LoadFromFile(path);
        }

        public static Texture2D LoadTexture(string path)
        {
            if (!File.Exists(path))
                return null;

            Image image = Image.LoadFromFile(path);

            return ImageTexture.CreateFromImage(image);
        }
        public static Dictionary<string, Texture2D> LoadDictionaryTextures(string folder_path)
        {
            var textures = new Dictionary<string, Texture2D>();
            if (Directory.Exists(folder_path))
            {
                string[] pathes = DirUtils.GetFilePathes(folder_path, "*.png");
                foreach (var file_path in pathes)
                {
                    // Dictionary.Add throws if two returned paths share a file name without
                    // extension, such as the same name in two subfolders.
                    textures.Add(Path.GetFileNameWithoutExtension(file_path), LoadUtils.LoadTexture(file_path));
                }
            }
            return textures;
        }
        public static Texture2D[] LoadArrayTextures(string folder_path)
        {
            // The order of the array is the order DirUtils.GetFilePathes returns; unlike the
            // dictionary variant, the folder is not checked for existence first.
            string[] pathes = DirUtils.GetFilePathes(folder_path, "*.png");
            Texture2D[] textures = new Texture2D[pathes.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                textures[i] = LoadUtils.LoadTexture(pathes[i]);
            }

            return textures;
        }
    }
}
