/*
 * Keeps favourite video paths in a lazily created singleton that maps each path to 1 or 2. The map
 * is stored in a binary file under persistentDataPath: an Int32 count, then that many pairs of a
 * length-prefixed string and an Int32. The constructor loads the file once. Every Collect or
 * NotCollect rewrites the whole file, even when nothing changed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class Collection {
    private static Collection instance;
    private Dictionary<string, int> collections;
    // 1 for local
    // 2 for remote
    private string dirPath = Application.persistentDataPath;
    private string filePath = Application.persistentDataPath + "/" + "collects";

    public static Collection Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Collection();
            }
            return instance; 
        }
    }
	
	private Collection() {
        Load();
	}

    public Dictionary<string, int> Collections {
        get {
            return this.collections;
        }
    }

    private void Load()
    {
        if (File.Exists(filePath))
        {
            FileStream file = new FileStream(filePath, FileMode.Open);
            BinaryReader reader = new BinaryReader(file);
            this.collections = new Dictionary<string, int>();
            try
            {
                // A truncated file makes the reader throw EndOfStreamException, which is an
                // IOException, so the catch below handles it.
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    int value = reader.ReadInt32();
                    this.collections[key] = value;
                }
            }
            catch (IOException)
            {
                // Any read error discards the partly loaded entries and leaves the collection
                // empty rather than null.
                this.collections.Clear();
            }
            file.Close();
        } else {
            this.collections = new Dictionary<string, int>();
        }
    }

    private void Save()
    {
        if (!Directory.Exists(dirPath))
        {
            Directory.CreateDirectory(dirPath);
        }
        if (this.collections != null)
        {
            // FileMode.Create truncates an existing file, so the file always ends up holding
            // exactly the current map.
            FileStream file = new FileStream(this.filePath, FileMode.Create);
            BinaryWriter writer = new BinaryWriter(file);
            writer.Write(this.collections.Count);
            foreach (KeyValuePair<string, int> pair in this.collections)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
            writer.Flush();
            file.Close();
        }
    }

    public void Collect(string path)
    {
        if (this.collections == null)
        {
            this.Load();
        }
        if (!this.collections.ContainsKey(path))
        {
            // The kind is fixed when the path is collected: 1 if a file or folder exists at that path
            // then, otherwise 2. A duplicate path keeps its first value.
            this.collections.Add(path, File.Exists(path) || Directory.Exists(path) ? 1: 2);
        }
        this.Save();
    }

    public void NotCollect(string path) {
        if (this.collections == null)
        {
            this.Load();
        }
        if (this.collections.ContainsKey(path))
        {
            this.collections.Remove(path);
        }
        this.Save();
    }


    public bool IsCollected(string path) {
        if (this.collections == null)
        {
            this.Load();
        }
        return this.collections.ContainsKey(path);
    }
}
