/*
 * Keeps string settings in a static in-memory dictionary and stores them on disk as key=value
 * lines in config.txt under the persistent data path. Get, Set and Remove change only memory, so
 * changes reach disk only when Save runs. Load replaces everything in memory with the contents of
 * the file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using XLua;

[LuaCallCSharp(GenFlag.No)]
public class Config {
  static Dictionary<string, string> kv = new Dictionary<string, string>();

  public static void Save() {
    string path = Application.persistentDataPath + "/config.txt";
    using FileStream fs = new FileStream(path, FileMode.Create);
    StreamWriter sw = new StreamWriter(fs);

    foreach (var kvpair in kv) {
      sw.WriteLine(kvpair.Key + "=" + kvpair.Value);
    }

    sw.Close();
    fs.Close();
  }

  public static void Load() {
    kv.Clear();
    string path = Application.persistentDataPath + "/config.txt";
    if (!File.Exists(path)) {
      return;
    }
    using FileStream fs = new FileStream(path, FileMode.Open);
    StreamReader sr = new StreamReader(fs);
    while (!sr.EndOfStream) {
      string line = sr.ReadLine();
      // Splitting into at most two parts keeps any further '=' inside the value. A line with no
      // '=' gives only one element, so ss[1] throws. A repeated key makes Add throw.
      string[] ss = line.Split(new char[1]{'='}, 2);
      kv.Add(ss[0], ss[1]);
    }    
    sr.Close();
    fs.Close();
  }

  public static string GetValue(string key) {
    if (kv.ContainsKey(key)) {
      return kv[key];
    }
    return null;
  }

  public static void SetValue(string key, string value) {
    if (kv.ContainsKey(key)) {
      kv[key] = value;
    } else {
      kv.Add(key, value);
    }
  }

  public static void RemoveKey(string key) {
    if (kv.ContainsKey(key)) {
      kv.Remove(key);
    }
  }
}
