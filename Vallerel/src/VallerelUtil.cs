/*
 * Sorts file paths into media categories by file extension and maps an extension or a type name to
 * an ItemType. Each category property builds a new list on every call, and the static constructor
 * joins them once into the shared ValidExtensions list. The IsFile* checks lower-case
 * FileInfo.Extension, which includes the leading dot, and look it up in one category.
 * IsMeshAnimated is the only member that opens and reads a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;
using Vallerel.IO;

namespace Vallerel
{
    public static class VallerelUtil
    {
        /// <summary>
        /// Runs once, before the first use of the class, so ValidExtensions always holds the union
        /// of all eight categories.
        /// </summary>
        static VallerelUtil()
        {
            _ValidExtensions = new List<string>();
            _ValidExtensions.AddRange(AudioExtensions);
            _ValidExtensions.AddRange(ModelExtensions);
            _ValidExtensions.AddRange(ScriptExtensions);
            _ValidExtensions.AddRange(ShaderExtensions);
            _ValidExtensions.AddRange(TextureExtensions);
            _ValidExtensions.AddRange(PluginExtensions);
            _ValidExtensions.AddRange(WidgetExtensions);
            _ValidExtensions.AddRange(VideoExtensions);
        }

        private static List<string> _ValidExtensions;
        /// <summary>
        /// Returns the shared list itself, so a caller that changes it also changes what
        /// IsFileValid accepts.
        /// </summary>
        public static List<string> ValidExtensions { get { return _ValidExtensions; } }

        /// <summary>
        /// A new list is built on every call, so changing the returned list has no effect on later
        /// calls or on ValidExtensions.
        /// </summary>
        public static List<string> ScriptExtensions { get { return new List<string>(new string[] { ".txt", ".lua" }); } } 
        public static List<string> ModelExtensions { get { return new List<string>(new string[] { ".x" }); } }
        public static List<string> TextureExtensions { get { return new List<string>(new string[] { ".jpg", ".bmp", ".tga", ".png", ".dds" }); } }
        public static List<string> AudioExtensions { get { return new List<string>(new string[] { ".mp3", ".ogg" }); } }
        public static List<string> ShaderExtensions { get { return new List<string>(new string[] { ".fx" }); } }
        public static List<string> PluginExtensions { get { return new List<string>(new string[] { ".xml" });} }
        public static List<string> WidgetExtensions { get { return new List<string>(new string[] { ".widget" }); } }
        public static List<string> VideoExtensions { get { return new List<string>(new string[] { ".avi", ".wmv", ".mp4" }); } }
        		
        /// <summary>
        /// Lower-casing makes the check case-insensitive. For example, "Clip.MP4" gives ".mp4",
        /// which the video category contains, so the result is true.
        /// </summary>
        public static bool IsFileValid(string filepath) 
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (_ValidExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        /// <summary>
        /// Each IsFile* method follows the same pattern against one category. A path with no
        /// extension gives an empty string, which no list contains.
        /// </summary>
        public static bool IsFilePlugin(string filepath) 
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (PluginExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        public static bool IsFileShader(string filepath)
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (ShaderExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        public static bool IsFileWidget(string filepath)
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (WidgetExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        public static bool IsFileMesh(string filepath)
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (ModelExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        public static bool IsFileAudio(string filepath)
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (AudioExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        public static bool IsFileTexture(string filepath)
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (TextureExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        public static bool IsFileScript(string filepath)
        {
            FileInfo fInfo = new FileInfo(filepath);
            if (ScriptExtensions.Contains(fInfo.Extension.ToLower()))
                return true;

            return false;
        }

        /// <summary>
        /// Reads the file line by line and returns true at the first line that contains "animation"
        /// in any letter case. A file without that word is read to the end and gives false.
        /// </summary>
        public static bool IsMeshAnimated(string itemSource)
        {
            using (StreamReader sr = new StreamReader(new FileStream(itemSource, FileMode.Open, FileAccess.Read)))
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    if (line.ToLower().Contains("animation")) return true;
                }
            }

            return false;
        }

        public static ItemType ParseType(string itemType)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
            // not an ItemType member.
            return (ItemType)Enum.Parse(typeof(ItemType), itemType);
        }

        public static ItemType GetItemType(string source)
        {
            // Takes everything from the last dot in the whole string. A string with no dot makes
            // LastIndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
            string extension = source.Substring(source.LastIndexOf(".")).ToLower();

            if (VallerelUtil.AudioExtensions.Contains(extension)) return ItemType.Sound;
            if (VallerelUtil.ShaderExtensions.Contains(extension)) return ItemType.Shader;
            if (VallerelUtil.ScriptExtensions.Contains(extension)) return ItemType.Script;
            // Texture extensions map to Background, not to a texture type.
            if (VallerelUtil.TextureExtensions.Contains(extension)) return ItemType.Background;
            if (VallerelUtil.PluginExtensions.Contains(extension)) return ItemType.Plugin;
            if (VallerelUtil.WidgetExtensions.Contains(extension)) return ItemType.Widget;
            if (VallerelUtil.VideoExtensions.Contains(extension)) return ItemType.Video;

            // Any extension not matched above, including the model extension ".x", becomes Model.
            return ItemType.Model;
        }
    }
}
