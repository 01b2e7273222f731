using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip; 
using Evrerel.MathLib;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Evrerel.Space.Planets
{
    public struct FeatureData
    {
        public Vector3 loc;
        public string name;
        public float drawSize;
        public float lat;
        public float lon;
        public int kind;   
        public int level;
        
        public float realSize;

        public GameObject poi;

        internal void Save(BinaryWriter writer)
        {
            writer.Write(lat);
            writer.Write(lon);
            writer.Write(loc.x);
            writer.Write(loc.y);
            writer.Write(loc.z);
            writer.Write(name);
            writer.Write(realSize);
            writer.Write(kind);
        }

        internal void Load(BinaryReader reader)
        {
            lat = reader.ReadSingle();
            lon = reader.ReadSingle();
            loc.x = reader.ReadSingle();
            loc.y = reader.ReadSingle();
            loc.z = reader.ReadSingle();
            name = reader.ReadString();
            realSize = reader.ReadSingle();
            drawSize = -1f;
            kind = reader.ReadInt32();
        }
    }

    public class FeatureComparer : IComparer<FeatureData>
    {
        public int Compare(FeatureData x, FeatureData y)
        {
            if (x.kind > y.kind)
            {
                return 1;
            }
            else if (x.kind < y.kind)
            {
                return -1;
            }

            return x.name.CompareTo(y.name);
        }
    }

    public struct Category
    {
        public string name;
        public int index;
        public string code;

        public List<int> fdIndexes;

        internal void Save(BinaryWriter writer)
        {
            writer.Write(name);
            writer.Write(code);
        }

        internal void Load(BinaryReader reader)
        {
            name = reader.ReadString();
            code = reader.ReadString();
            fdIndexes = new List<int>();
        }
    }

    public class CategoryComparer : IComparer<Category>
    {
        public int Compare(Category x, Category y)
        {
            return x.name.CompareTo(y.name);
        }

    }

    public class LocationConverter
    {
        public static string GetQuotedString(ref string src)
        {
            if (src[0] != '"') return string.Empty;
            int pos = src.IndexOf('\"', 1);
            string result = src.Substring(1, pos - 1);
            src = src.Substring(pos + 2);
            return result;
        }
        public static float GetFloat(ref string src)
        {
            int pos = src.IndexOf(',');
            float result = float.Parse(src.Substring(0, pos));
            src = src.Substring(pos + 1);
            return result;
        }
        public static string GetUnquotedString(ref string src)
        {
            int pos = src.IndexOf(',');
            string result = src.Substring(0, pos);
            src = src.Substring(pos + 1);
            return result;
        }

        public static void ConvertDataTextToBinary(string sourcePath, string destPath)
        {
            FeatureData[] fArr;
            Category[] cArr;
            LoadDataText(sourcePath + ".csv", out fArr, out cArr);
            WriteFeaturesBinary(destPath + "_features.bin", fArr);
            WriteCategoriesBinary(destPath + "_categories.bin", cArr);
        }

        public static void LoadDataText(string path, out FeatureData[] featureData, out Category[] categoryData)
        {
            var features = new List<FeatureData>();
            var categories = new List<Category>();
            using (var file = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (var reader = new StreamReader(file))
            {
                var headerLine = reader.ReadLine();
                var minSize = float.Parse(headerLine);
                while (true)
                {
                    var line = reader.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    FeatureData fd = new FeatureData();
                    var name = GetQuotedString(ref line);
                    var realSize = GetFloat(ref line);
                    var lat = GetFloat(ref line);
                    var longitude = GetFloat(ref line);
                    var categoryName = GetQuotedString(ref line);
                    var parts = categoryName.Split(new string[] { ", " }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 2)
                    {
                        categoryName = parts[1];
                        categoryName = char.ToUpper(categoryName[0]) + categoryName.Substring(1);
                    }
                    var categoryCode = GetUnquotedString(ref line);
                    var type = GetQuotedString(ref line);
                    var lubvar = GetQuotedString(ref line);
                    var lbovr = GetQuotedString(ref line);
                    if (realSize < minSize)
                    {
                        continue;
                    }
                    if (type != "Approved")
                    {
                        continue;
                    }
                    if (categoryCode == "SF") // Spacecraft
                    {
                        continue;
                    }
                    if (features.Count != 0)
                    {
                        var prevName = features[features.Count - 1].name;
                        if (name.StartsWith(prevName) &&
                            name.Length == prevName.Length + 2 &&
                            name[name.Length - 2] == ' ')
                        {
                            continue;
                        }
                    }
                    bool found = false;
                    var ind = -1;
                    for (ind = 0; ind < categories.Count; ++ind)
                    {
                        Category cat = categories[ind];
                        if (cat.code == categoryCode)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        Category cat = new Category();
                        cat.code = categoryCode;
                        cat.name = categoryName;
                        cat.index = categories.Count;
                        categories.Add(cat);
                    }
                    fd.name = name;
                    fd.realSize = realSize;
                    fd.lat = lat;
                    fd.lon = longitude;
                    fd.loc = MathEx.LonLatDegToDecart(fd.lon, fd.lat);
                    fd.kind = ind;
                    features.Add(fd);
                }
                categories.Sort(new CategoryComparer());
                var cind = new int[categories.Count];
                for (var i = 0; i < categories.Count; i++)
                {
                    cind[categories[i].index] = i;
                }
                for (var i = 0; i < features.Count; i++)
                {
                    var fd = features[i];
                    var catInd = fd.kind;

                    fd.kind = cind[catInd];
                    features[i] = fd;
                }
                features.Sort(new FeatureComparer());
            }
            featureData = features.ToArray();
            categoryData = categories.ToArray();
        }

        public static void LoadFeaturesBinary(string name, out FeatureData[] res)
        {
            var atlasPath = Path.Combine(Application.streamingAssetsPath, "Atlas");
            var binaryFile = Path.Combine(atlasPath, name);
            using (var memFile = new MemoryStream(Utils.LoadBinaryFromStreamingAssets(binaryFile)))
            using (var reader = new BinaryReader(memFile))
            {
                var count = reader.ReadInt32();
                res = new FeatureData[count];
                for (var i = 0; i < count; ++i)
                {
                    res[i].Load(reader);
                }
            }
        }

        public static void LoadCategoriesBinary(string name, out Category[] res)
        {
            var atlasPath = Path.Combine(Application.streamingAssetsPath, "Atlas");
            var binaryFile = Path.Combine(atlasPath, name);
            using (var memFile = new MemoryStream(Utils.LoadBinaryFromStreamingAssets(binaryFile)))
            using (var reader = new BinaryReader(memFile))
            {
                var count = reader.ReadInt32();
                res = new Category[count];
                for (var i = 0; i < count; ++i)
                {
                    res[i].Load(reader);
                }
            }
        }

        public static void LoadDataBinary(string planetName, out FeatureData[] featureData, out Category[] categoryData)
        {
            LoadFeaturesBinary(planetName + "_features.bin", out featureData);
            LoadCategoriesBinary(planetName + "_categories.bin", out categoryData);
        }

        public static void WriteFeaturesBinary(string path, FeatureData[] features)
        {
            using (var writer = new BinaryWriter(new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write)))
            {
                writer.Write(features.Length);
                foreach (var fd in features)
                {
                    fd.Save(writer);
                }
                writer.Flush();
            }
        }

        public static void WriteCategoriesBinary(string path, Category[] categories)
        {
            using (var writer = new BinaryWriter(new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write)))
            {
                writer.Write(categories.Length);
                foreach (var fd in categories)
                {
                    fd.Save(writer);
                }
                writer.Flush();
            }            
        }
    }
}
