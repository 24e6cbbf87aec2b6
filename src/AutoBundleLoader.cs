/*
 * Batches object paths by bundle and loads each bundle from disk as a Unity asset bundle in its
 * own coroutine. Each coroutine builds a file URL from the project directory, m_Path and the
 * encoded bundle name. It waits for the load, loads each named object, then unloads the bundle.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

public class AutoBundleLoader : MonoBehaviour
{
    public string m_Path = "res/";

    internal static System.Security.Cryptography.MD5 Hasher = new MD5CryptoServiceProvider();
    /// <summary>
    /// The lazy bundle_path and the slash-free object_name anchored at the end split a path at its
    /// last slash, so "ui/icons/star" gives bundle "ui/icons" and object "star". Paths with no
    /// slash do not match.
    /// </summary>
    internal static Regex BundlePattern = new Regex("^(?<bundle_path>.+?)/(?<object_name>[^/]+?)$");
    public static string ProjectPath = new DirectoryInfo(".").FullName;

    public static string Encode(string path)
    {
        // Where the separator is '/', "ui/icons" becomes "ui~icons", so a nested bundle maps to
        // one flat file name.
        return path.Replace(Path.DirectorySeparatorChar, '~');
    }
    internal void LoadObject(string path) {
        Debug.Log("Loading " + path);
        LoadObjects(new string[] { path });
    }
    internal void LoadObjects(string[] paths)
    {
        // Sorting puts paths of the same bundle next to each other, so each run becomes one batch.
        // It reorders the caller's array in place.
        Array.Sort<string>(paths);

        string bundlePath = null;
        List<string> objNames = new List<string>();
        foreach (string p in paths)
        {

            if (BundlePattern.IsMatch(p))
            {
                Match m = BundlePattern.Match(p);
                var bundle = m.Groups["bundle_path"].Value;
                var objName = m.Groups["object_name"].Value;

                // A new bundle closes the previous run, so its names are started before the list
                // is cleared.
                if ( bundle != bundlePath )
                {
                    if (bundlePath != null) {
                        StartCoroutine(LoadObjects(bundlePath, objNames.ToArray()));
                    }

                    bundlePath = bundle;
                    objNames.Clear();
                }

                objNames.Add(objName);
            }
        }
        // The loop never closes the last run, so it starts here.
        if (bundlePath != null) {
            Debug.Log("Trying to load " + objNames.ToArray() + " in " + bundlePath + "(" + ProjectPath + "/" + m_Path + "/" + Encode(bundlePath) + ".bundle)");
            StartCoroutine(LoadObjects(bundlePath, objNames.ToArray()));
        }
    }

    internal IEnumerator LoadObjects(string bundleName, string[] objNames)
    {
        //Starts a download of the bundle
        WWW bundle = new WWW("file://" + ProjectPath + "/" + m_Path + "/" + Encode(bundleName) + ".bundle");

        //Wait for download to complete
        yield return bundle;
        Debug.Log ("Chargement terminé");

        foreach (string objName in objNames)
        {
            UnityEngine.Object obj = bundle.assetBundle.Load(objName) ;
            if (obj != null)
            {
               
            }
        }
        // Passing false releases the bundle data but keeps the objects already loaded from it.
        bundle.assetBundle.Unload(false);
        bundle.Dispose();
    }

    public Texture2D GetTexture(string path)
    {
        Texture2D[] textures = GetTextures(new string[] { path });
        if (textures.Length == 1)
        {
            return textures[0];
        }
        return null;
    }

    public Texture2D[] GetTextures(string[] paths)
    {
        List<Texture2D> textures = new List<Texture2D>();
        return textures.ToArray();
    }

	private void Start () {
	}
}
