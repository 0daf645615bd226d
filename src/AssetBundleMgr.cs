/*
 * Keeps the set of modules the player owns, saves it to a text file, and loads encrypted asset
 * bundles on demand with reference counts. Init reads the owned-module file, the manifest's
 * per-bundle dependency lists and the module dependency table, each replacing its table, so
 * GetAsset and TryAddModule see those tables only after it runs. GetAsset builds a "module/name"
 * key with the suffix, loads or counts up each bundle the manifest lists for it, then the bundle
 * itself. UnLoadAssetBundle walks the same keys counting down and unloads at zero. Adding a module
 * also adds the modules it lists; removing one deletes its files and any listed module that no
 * other owned module lists. All state is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class AssetBundleMgr
{
    /// <summary>
    /// Keyed by the prefixed name GetAsset builds, by a manifest dependency name, or by the raw
    /// name given to GetLuaAsset.
    /// </summary>
    private static Dictionary<string, LoadedAssetBundle> loadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    private static Dictionary<string, AssetBundleCreateRequest> loadedAssetBundlesAnsync = new Dictionary<string, AssetBundleCreateRequest>();
    /// <summary>
    /// Bundle name to every bundle it depends on, direct or indirect, as GetAllDependencies reports
    /// them from the manifest.
    /// </summary>
    private static Dictionary<string, string[]> assetBundleDependencies = new Dictionary<string, string[]>();
    /// <summary>
    /// Written out by SaveOwnedModules without DefaultModule; HasModule treats DefaultModule as
    /// owned whether or not it is here.
    /// </summary>
    private static HashSet<string> ownedModules = new HashSet<string>();
    /// <summary>
    /// Module name to the modules it needs, filled by LoadModuleDependencyInfoByText.
    /// </summary>
    private static Dictionary<string, string[]> moduleDependency = new Dictionary<string, string[]>();

    public static string DefaultModule = "main";
    static private string currentModule = DefaultModule;

    class LoadedAssetBundle
    {
        public AssetBundle assetBundle;
        /// <summary>
        /// Starts at 1 on first load; each later GetAsset that reaches this bundle, directly or as
        /// a dependency, adds one, and UnLoadAssetBundle takes one off.
        /// </summary>
        public int dependenceCount;

        public LoadedAssetBundle(AssetBundle paramAssetBundle)
        {
            assetBundle = paramAssetBundle;
            dependenceCount = 1;
        }

        public void Unload()
        {
            // Passing true also destroys objects already loaded from the bundle.
            assetBundle.Unload(true);
        }
    }

    static public string GetPlatformName()
    {
        return AssetBundleUtility.GetPlatformName(Application.platform);
    }

    static public string GetTypeName()
    {
        return "Android_normal";
    }

    public static string CurrentModule
    {
        get { return currentModule; }
        set { currentModule = value; }
    }
    /// <summary>
    /// Adds only the name: no dependencies, no update check, no saving. Returns false for null,
    /// empty or already owned names.
    /// </summary>
    public static bool DirectlyAddModule(string module)
    {
        if (module != null && module != string.Empty && !ownedModules.Contains(module))
        {
            ownedModules.Add(module);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Unlike DirectlyAddModule, also owns the modules it lists and starts an update check for it.
    /// The set is not saved here.
    /// </summary>
    public static bool TryAddModule(string module)
    {
        if (module != null && module != string.Empty && !ownedModules.Contains(module))
        {
            Debug.Log("Add module and update:" + module);
            ownedModules.Add(module);
            AddModuleDependency(module);
            FileUpdateMgr.Instance.CheckUpdate(null, module);
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// DefaultModule can never be removed. The module leaves the set before RemoveModuleDependency
    /// runs so that its own listing does not keep its dependencies; the save follows, so dropped
    /// dependencies are saved too.
    /// </summary>
    public static bool RemoveModule(string module)
    {
        if (ownedModules.Contains(module) && module != DefaultModule)
        {
            ownedModules.Remove(module);
            RemoveModuleDependency(module);
            AssetBundleMgr.SaveOwnedModules();
            RemoveModuleFiles(module);
            Debug.Log("module removed:" + module);
            return true;
        }
        else
        {
            return false;
        }
    }

    public static bool HasModule(string module)
    {
        if (module == DefaultModule)
        {
            return true;
        }
        return ownedModules.Contains(module);
    }

    /// <summary>
    /// Overwrites the file with one name per line.
    /// </summary>
    public static void SaveOwnedModulesFile(string file, HashSet<string> modules)
    {
        FileStream fs = new FileStream(file, FileMode.Create);
        StreamWriter sw = new StreamWriter(fs);
        foreach (string i in modules)
        {
            if (i == DefaultModule)
            {
                continue;
            }
            sw.WriteLine(i);
        }
        sw.Close();
        fs.Close();
    }

    public static void SaveOwnedModules()
    {
        SaveOwnedModulesFile(Application.persistentDataPath + "/owned_modules.txt", ownedModules);
    }

    /// <summary>
    /// OpenOrCreate means a missing file gives an empty set and creates the file. Each line is
    /// taken as one name, untrimmed.
    /// </summary>
    public static void LoadOwnedModules()
    {
        ownedModules.Clear();
        FileStream fs = new FileStream(Application.persistentDataPath + "/owned_modules.txt", FileMode.OpenOrCreate);
        StreamReader sr = new StreamReader(fs);
        while (!sr.EndOfStream)
        {
            string str = sr.ReadLine();
            ownedModules.Add(str);
        }
        sr.Close();
        fs.Close();
    }

    /// <summary>
    /// Each line of the file list is split on '|': field 0 is the module name and field 2 the file
    /// path under the same folder. For the line "shop | x | shop/a.ab" and module "shop", folder +
    /// "shop/a.ab" is deleted if it exists.
    /// </summary>
    public static void RemoveModuleFiles(string module)
    {
        string folder = AssetBundleUtility.GetFileFolder() + "/";
        using FileStream fs = new FileStream(folder + AssetBundleUtility.fileName, FileMode.OpenOrCreate);
        using StreamReader sr = new StreamReader(fs);
        while (!sr.EndOfStream)
        {
            string str = sr.ReadLine();
            if (string.IsNullOrEmpty(str)) continue;
            string[] str_infos = str.Split('|');
            if (module == str_infos[0].Trim())
            {
                string file = folder + str_infos[2].Trim();
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
        sr.Close();
        fs.Close();
    }

    /// <summary>
    /// The table bundle is named without a module prefix; its first asset is read as text and the
    /// bundle is unloaded once the text has been parsed.
    /// </summary>
    public static void LoadModuleDependencyInfo()
    {
        AssetBundle bundle = LoadAssetBundle("module_dependency" + AssetBundleConfig.SUFFIX);
        TextAsset t = LoadAsset(bundle, null) as TextAsset;
        LoadModuleDependencyInfoByText(t.text);

        bundle.Unload(true);
    }

    /// <summary>
    /// Each non-empty line is "name: dep|dep". For "shop: main|ui" the key is "shop" and the list
    /// is ["main","ui"]. Only the whole right side is trimmed, so spaces around '|' stay in the
    /// names.
    /// </summary>
    public static void LoadModuleDependencyInfoByText(string text)
    {
        string[] all = text.Split('\r', '\n');
        if (all.Length > 0)
        {
            moduleDependency.Clear();
        }
        foreach (string line in all)
        {
            if (string.IsNullOrEmpty(line)) continue;
            string[] fields = line.Split(':');
            string key = fields[0].Trim();
            string[] infos = fields[1].Trim().Split('|');
            // A name that appears on two lines throws here.
            moduleDependency.Add(key, infos);
        }
    }

    /// <summary>
    /// Goes one level only: listed modules become owned, but their own listed modules do not.
    /// Modules not in the table add nothing.
    /// </summary>
    public static void AddModuleDependency(string module_name)
    {
        if (moduleDependency.ContainsKey(module_name))
        {
            string[] modules = moduleDependency[module_name];
            foreach (string i in modules)
            {
                if (!ownedModules.Contains(i))
                {
                    ownedModules.Add(i);
                }
            }
        }

    }
    public static void RefreshModuleDependency()
    {
        // Works on a copy because AddModuleDependency adds to ownedModules, and changing a HashSet
        // while it is being enumerated throws. Modules added in one pass are not expanded until
        // the next call.
        List<string> tmpOwnedModules = new List<string>();
        foreach (string i in ownedModules)
        {
            tmpOwnedModules.Add(i);
        }
        foreach (string i in tmpOwnedModules)
        {
            AddModuleDependency(i);
        }
    }

    /// <summary>
    /// Only drops the name: files, dependencies and the saved file are left as they are.
    /// </summary>
    public static void RemoveDownLoadModule(string module_name)
    {
        ownedModules.Remove(module_name);
    }

    public static void RemoveModuleDependency(string module_name)
    {
        if (moduleDependency.ContainsKey(module_name))
        {
            string[] modules = moduleDependency[module_name];
            foreach (string i in modules)
            {
                // A dependency is kept while any module still owned lists it. The module being
                // removed was already taken out of ownedModules, so its own listing does not
                // count. The default module is always kept, as in RemoveModule.
                bool still_needed = false;
                foreach (string j in ownedModules)
                {
                    if (moduleDependency.ContainsKey(j))
                    {
                        string[] children_modules = moduleDependency[j];
                        foreach (string child_module in children_modules)
                        {
                            if (child_module == i)
                            {
                                still_needed = true;
                            }
                        }

                    }
                }
                if (!still_needed && i != DefaultModule)
                {
                    ownedModules.Remove(i);

                    // Files go for a dependency that is no longer needed, but the modules it lists
                    // are not checked in turn.
                    RemoveModuleFiles(i);
                    Debug.Log("module dependency removed:" + i);
                }
            }
        }
    }

    /// <summary>
    /// Adds the current module to the owned set in memory only.
    /// </summary>
    static public void Prepare()
    {
        ownedModules.Add(currentModule);
    }

    public static void Init()
    {
        LoadOwnedModules();
        InitDependenceInfo();
        LoadModuleDependencyInfo();
    }

    /// <summary>
    /// The manifest bundle is named after the platform and loaded from its bytes without the
    /// decryption LoadAssetBundle applies.
    /// </summary>
    static private AssetBundle LoadDependencyAssetBundle()
    {
        string folder = AssetBundleUtility.GetAssetBundleFolder() + "/";
        string platformName = AssetBundleUtility.GetCurrentPlatformName();
        string path = folder + platformName;
        return AssetBundle.LoadFromMemory(File.ReadAllBytes(path));
    }

    /// <summary>
    /// Repeated names are logged and skipped. The manifest bundle is unloaded once all lists are
    /// copied out.
    /// </summary>
    public static void InitDependenceInfo()
    {
        assetBundleDependencies.Clear();
        AssetBundle bundle = LoadDependencyAssetBundle();

        AssetBundleManifest manifest = bundle.LoadAsset("assetbundlemanifest") as AssetBundleManifest;
        string[] allAssetBundles = manifest.GetAllAssetBundles();
        foreach (string bundleName in allAssetBundles)
        {
            string[] dependencies = manifest.GetAllDependencies(bundleName);
            if (assetBundleDependencies.ContainsKey(bundleName))
            {
                Debug.Log("assetBundleDependency is dubplicated:" + bundleName);
                continue;
            }
            assetBundleDependencies.Add(bundleName, dependencies);
        }
        bundle.Unload(true);
    }

    /// <summary>
    /// With moduleName null and CurrentModule "main", paramName "hero" becomes "main/hero" plus
    /// SUFFIX. Dependencies are loaded or counted first, then the bundle itself.
    /// </summary>
    static public UnityEngine.Object GetAsset(string paramName, string assetName = null, string moduleName = null)
    {
        if (moduleName == null || moduleName == string.Empty)
        {
            moduleName = CurrentModule;
        }
        paramName = moduleName + "/" + paramName;
        if (!paramName.EndsWith(AssetBundleConfig.SUFFIX))
        {
            paramName = paramName + AssetBundleConfig.SUFFIX;
        }

        if (assetBundleDependencies.ContainsKey(paramName))
        {
            string[] assets = assetBundleDependencies[paramName];
            foreach (string i in assets)
            {
                if (loadedAssetBundles.ContainsKey(i))
                {
                    loadedAssetBundles[i].dependenceCount = loadedAssetBundles[i].dependenceCount + 1;
                }
                else
                {
                    loadedAssetBundles.Add(i, new LoadedAssetBundle(LoadAssetBundle(i)));
                }
            }
        }

        // Already loaded: counts one more use and loads the asset again from the cached bundle.
        if (loadedAssetBundles.ContainsKey(paramName))
        {
            loadedAssetBundles[paramName].dependenceCount = loadedAssetBundles[paramName].dependenceCount + 1;
            return LoadAsset(loadedAssetBundles[paramName].assetBundle, assetName);
        }

        AssetBundle assetBundle = LoadAssetBundle(paramName);
        if (assetBundle == null)
        {
            return null;
        }

        loadedAssetBundles.Add(paramName, new LoadedAssetBundle(assetBundle));

        return LoadAsset(assetBundle, assetName);
    }

    /// <summary>
    /// Uses the name as given, with no module prefix and no dependency lookup.
    /// </summary>
    static public UnityEngine.Object GetLuaAsset(string paramName)
    {

        if (!paramName.EndsWith(AssetBundleConfig.SUFFIX))
        {
            paramName = paramName + AssetBundleConfig.SUFFIX;
        }

        if (loadedAssetBundles.ContainsKey(paramName))
        {
            loadedAssetBundles[paramName].dependenceCount = loadedAssetBundles[paramName].dependenceCount + 1;
            return LoadAsset(loadedAssetBundles[paramName].assetBundle, null);
        }

        AssetBundle assetBundle = LoadAssetBundle(paramName);
        if (assetBundle == null)
        {
            return null;
        }

        loadedAssetBundles.Add(paramName, new LoadedAssetBundle(assetBundle));

        return LoadAsset(assetBundle, null);
    }

    /// <summary>
    /// Unloads at once whatever the count, and leaves dependencies alone.
    /// </summary>
    static public void UnLoadLuaAsset(string paramName, string moduleName = null)
    {
        if (moduleName == null || moduleName == string.Empty)
        {
            paramName = CurrentModule + "/" + paramName;
        }
        else
        {
            paramName = moduleName + "/" + paramName;
        }

        if (!paramName.EndsWith(AssetBundleConfig.SUFFIX))
        {
            paramName = paramName + AssetBundleConfig.SUFFIX;
        }

        if (loadedAssetBundles.ContainsKey(paramName))
        {
            loadedAssetBundles[paramName].Unload();
            loadedAssetBundles.Remove(paramName);
            Debug.Log("Lua asset unloaded:" + paramName);
        }
    }

    /// <summary>
    /// Undoes one GetAsset call. A bundle loaded twice has count 2: the first call brings it to 1,
    /// the second to 0, and it is unloaded. Keys starting with "main/" stay loaded at zero.
    /// </summary>
    static public void UnLoadAssetBundle(string paramName, string moduleName = null)
    {
        if (moduleName == null || moduleName == string.Empty)
        {
            paramName = CurrentModule + "/" + paramName;
        }
        else
        {
            paramName = moduleName + "/" + paramName;
        }
        if (!paramName.EndsWith(AssetBundleConfig.SUFFIX))
        {
            paramName = paramName + AssetBundleConfig.SUFFIX;
        }
        if (assetBundleDependencies.ContainsKey(paramName))
        {
            string[] assets = assetBundleDependencies[paramName];
            foreach (string i in assets)
            {
                if (loadedAssetBundles.ContainsKey(i))
                {
                    loadedAssetBundles[i].dependenceCount--;
                    if (!i.StartsWith("main/") && loadedAssetBundles[i].dependenceCount == 0)
                    {
                        loadedAssetBundles[i].Unload();
                        loadedAssetBundles.Remove(i);
                    }
                }
            }
        }
        if (loadedAssetBundles.ContainsKey(paramName))
        {
            loadedAssetBundles[paramName].dependenceCount--;
            if (!paramName.StartsWith("main/") && loadedAssetBundles[paramName].dependenceCount == 0)
            {
                loadedAssetBundles[paramName].Unload();
                loadedAssetBundles.Remove(paramName);
            }
        }
    }

    /// <summary>
    /// The name is lowercased. A copy in the asset bundle folder wins. Otherwise the streaming
    /// assets copy is read, and both are decrypted before loading.
    /// </summary>
    public static AssetBundle LoadAssetBundle(string bundleName)
    {
        string persistentPath = AssetBundleUtility.GetAssetBundleFolder() + "/" + bundleName.ToLower();

        if (File.Exists(persistentPath))
        {
            return AssetBundle.LoadFromMemory(DESEncrypt.DesDecrypt(File.ReadAllBytes(persistentPath)));
        }
        else
        {
            string path = AssetBundleUtility.GetStreamingAssetBundleFolder() + "/" + bundleName.ToLower();
            byte[] data = null;
            WWW www = new WWW(path);
            // Blocks the calling thread, checking every 10 ms, until the read finishes.
            while (!www.isDone)
            {
                System.Threading.Thread.Sleep(10);
            }
            data = www.bytes;
            www.Dispose();
            return AssetBundle.LoadFromMemory(DESEncrypt.DesDecrypt(data));
        }
    }

    /// <summary>
    /// With no name given, the first entry of GetAllAssetNames is loaded, so an empty bundle throws
    /// here.
    /// </summary>
    public static UnityEngine.Object LoadAsset(AssetBundle ab, string assetName)
    {
        if (assetName == null || assetName == string.Empty)
        {
            return ab.LoadAsset(ab.GetAllAssetNames()[0]);
        }
        else
        {
            return ab.LoadAsset(assetName);
        }
    }
}
