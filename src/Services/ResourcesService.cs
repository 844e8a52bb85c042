/*
 * Manages WPF application resources for skins, shared styles and per-add-in language files kept
 * under Data\Resources, one level above the application's base directory. Skin and style loading
 * merges every .xaml file in one folder into Application.Current.Resources. Add-in language files
 * are located from CurrentLanguage and recorded in LoadedAddIns, so a later language switch can
 * merge them again. Lookups go through Application.Current.TryFindResource and therefore see
 * whatever dictionaries have been merged by then.
 */
using System;
using System.Linq;
using System.IO;
using System.Resources;
using System.Collections.Generic;
using System.Windows;

namespace JALLATIX.EIVS.CoreService.Services
{
    public static class ResourcesService
    {
        public static string CurrentLanguage { get; set; } = "zh-CN";
        public static string WhiteSkin = "WhiteSkin";
        public static string BlackSkin = "BlackSkin";
        public static string CurrentSkin { get; set; } = BlackSkin;
        private static string skinPath = AppDomain.CurrentDomain.BaseDirectory + @"..\Data\Resources\Skins\";
        private static string stylePath = AppDomain.CurrentDomain.BaseDirectory + @"..\Data\Resources\Styles\";
        private static string languagePathBase = AppDomain.CurrentDomain.BaseDirectory + @"..\Data\Resources\Languages\";
        public static List<string> LoadedAddIns { get; set; } = new List<string>();

        public static string GetAddInLanguageFilePath(string addInResourceName)
        {
            // With CurrentLanguage "zh-CN" and name "Main", the result is languagePathBase
            // followed by zh\zh-CN\Main.xaml; a language shorter than two characters makes
            // Substring throw.
            return string.Concat(languagePathBase, CurrentLanguage.Substring(0, 2), @"\", CurrentLanguage, @"\", addInResourceName, ".xaml");
        }

        /// <summary>
        /// 设置默认样式
        /// </summary>
        public static void SetResource(ResourceType resourceType, string addInResourceName = null)
        {
            string resourcePath = string.Empty;
            // Any other resource type leaves the resources unchanged.
            switch (resourceType)
            {
                case ResourceType.Skin:
                    // Only the Theme subfolder of the current skin is merged; changing CurrentSkin
                    // affects later calls, not dictionaries that are already merged.
                    resourcePath = skinPath + CurrentSkin + "\\Theme";
                    MergeDictionaries(resourcePath);
                    break;

                case ResourceType.Style:
                    resourcePath = stylePath;
                    MergeDictionaries(resourcePath);
                    break;
            }
        }

        /// <summary>
        /// Find String Resource
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string FindLanguageResource(string key)
        {
            if (null == key)
            {
                LogService.Debug("FindLanguageResource key is null");
                return string.Empty;
            }

            // A blank key is returned as given rather than looked up, so "  " yields "  ".
            if (key.Trim().Equals(string.Empty))
            {
                LogService.Debug("FindLanguageResource key is string.Empty");
                return key;
            }

            // Falls back first to the CommonMistake resource and then to a formatted not-found
            // message, so a missing key still yields text.
            var result = Application.Current.TryFindResource(key) ??
            Application.Current.TryFindResource("CommonMistake") ??
            string.Format("Resource key:{0} not find!", key);

            // The key is looked up a second time only to decide whether to log the miss.
            if (null == Application.Current.TryFindResource(key))
            {
                LogService.DebugFormatted("FindLanguageResource {0} not found", key);
            }

            return result.ToString();
        }

        public static string FindLanguageResource(string key, string defaultValue)
        {
            // Unlike the one-argument overload, there is no blank-key handling or logging; a
            // missing key yields defaultValue.
            var result = Application.Current.TryFindResource(key) ?? defaultValue;
            return result.ToString();
        }

        public static string FindResouce(string key)
        {
            return FindLanguageResource(key);
        }

        public static void ChangeCurrentLanguage(string language)
        {
            CurrentLanguage = language;
            // Passing isSwitchLanguage as true leaves LoadedAddIns unchanged, which is what allows
            // this loop to enumerate it; the newly merged dictionaries come last and so win key
            // lookups over earlier ones.
            foreach (var addInName in LoadedAddIns)
            {
                MergeLanguageByAddInNames(addInName, true);
            }
        }


        static void MergeDictionaries(string resourcePath)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(resourcePath);
            var fileCollection = directoryInfo.GetFileSystemInfos();

            // Only files directly in the folder count, matched on a case-insensitive XAML ending;
            // a missing folder makes GetFileSystemInfos throw.
            foreach (var file in fileCollection.OfType<FileInfo>().Where(info => info.Name.ToUpper().EndsWith("XAML")))
            {
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(file.DirectoryName + "\\" + file.Name, UriKind.RelativeOrAbsolute) });
            }
        }

        public static void MergeLanguageByAddInNames(string addInResourceNames, bool isSwitchLanguage = false)
        {
            // Names are comma separated, so "A,B" processes A and then B; no trimming is done, so
            // "A, B" looks for " B.xaml".
            var addInNames = addInResourceNames.Split(',');

            foreach (var addInName in addInNames)
            {
                string resourcePath = GetAddInLanguageFilePath(addInName);
                if (!File.Exists(resourcePath)) continue;
                var fileName = Path.GetFileNameWithoutExtension(resourcePath);
                // An add-in that is already merged is skipped on normal loads but merged again
                // during a language switch.
                if (LoadedAddIns.Contains(fileName) && !isSwitchLanguage) continue;
                // The name is recorded before merging, so it stays listed even if the merge below
                // throws and is only logged.
                if (!isSwitchLanguage) LoadedAddIns.Add(fileName);
                try
                {
                    Uri uri = new Uri(resourcePath, UriKind.Absolute);
                    Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = uri });
                    LogService.Info("AddInResourceNames SourceUri:" + uri);
                }
                catch (Exception e)
                {
                    LogService.Error(e);
                }
            }
        }

        public static int CurrentSkinValue
        {
            get
            {
                // Any skin other than BlackSkin, including WhiteSkin, maps to 2.
                return CurrentSkin == BlackSkin ? BlackSkinValue : WhiteSkinValue;
            }
        }

        public const int BlackSkinValue = 1;
        public const int WhiteSkinValue = 2;
    }
}
