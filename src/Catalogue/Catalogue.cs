/*
 * Holds the store catalogue, which is a version string plus an array of Good entries, and moves it
 * between two files under Application.persistentDataPath. catalog.db is a binary form encrypted
 * with the fixed key in signup; load reads it and save writes it. catalog.xml is a plain XML form
 * for import_xml and export_xml. Each Good describes one product, and its Marker and Value
 * properties split markerName, when it has the form "name=number", into a name and a count.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

namespace Catalogue
{
    [Serializable]
    public class Catalogue
    {
        public string version;
        public Good[] goods;

        /// <summary>
        /// Key string given to Crypto by both load and save, so a file written with one value can
        /// only be read back with the same one.
        /// </summary>
        static string signup = "CATALOG_KEY_PLACEHOLDER";

        /// <summary>
        /// The binary catalogue sits next to catalog.xml in the same folder, under a different file
        /// name.
        /// </summary>
        public static string Filename { get { return Application.persistentDataPath + "/catalog.db"; } }

        public static Catalogue load()
        {
            try
            {
                return (Catalogue)BinaryStorage.FromBytes(Crypto.Decrypt(System.IO.File.ReadAllBytes(Filename), signup));
            }
            catch
            {
                // Any failure, such as a missing file, failed decryption or a wrong type, ends up
                // as null, so callers of load must handle a null catalogue.
                return null;
            }
        }

        public void save()
        {
            System.IO.File.WriteAllBytes(Filename, Crypto.Encrypt(BinaryStorage.ToBytes(this), signup));
        }

        /// <summary>
        /// import the catalog from Application.persistentDataPath + catalog.xml
        /// </summary>
        public static Catalogue import_xml()
        {
            Catalogue c = null;
            XmlSerializer reader = new XmlSerializer(typeof(Catalogue));
            XmlReaderSettings settings = new XmlReaderSettings();
            // With no resolver, the reader does not fetch external resources that the XML refers
            // to.
            settings.XmlResolver = null;
            using(System.IO.StreamReader file = new System.IO.StreamReader(Application.persistentDataPath + "/catalog.xml"))
            using (XmlReader xml = XmlReader.Create(file, settings))
            {
                // The as cast gives null rather than throwing when the root is not a Catalogue; a
                // missing file instead throws from the StreamReader, unlike load.
                c = reader.Deserialize(xml) as Catalogue;
            }
            return c;
        }

        /// <summary>
        /// export the current catalogue to Application.persistentDataPath + catalog.xml
        /// </summary>
        public void export_xml()
        {
            XmlSerializer writer = new XmlSerializer(typeof(Catalogue));
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(Application.persistentDataPath + "/catalog.xml"))
            {
                writer.Serialize(file, this);
            }
        }
    }

    [Serializable]
    public class Good
    {
        public string name;
        public string description;
        public string productcode;
        public Category category;
        public int price;
        public bool currencyPapaya;
        public bool consommable;
        public bool onlyOnce;
        public string markerName;
        public int min_app_version;
        public int max_app_version;
        public string[] requiredProducts;

        public int Value
        {
            // Example: markerName "liveup=3" gives 3, taken from the text after the first '='; a
            // name without '=' gives 1. A null markerName throws here, even though Marker handles
            // an empty one.
            get { return markerName.Contains("=") ? int.Parse(markerName.Split('=')[1]) : 1; }
        }

        public string Marker
        {
            // An empty markerName falls back to productcode. Example: "liveup=3" gives "liveup",
            // and "idAmmo07" is returned unchanged.
            get { return string.IsNullOrEmpty(markerName) ? productcode : (markerName.Contains("=") ? markerName.Split('=')[0] : markerName); }
        }
    }
}
