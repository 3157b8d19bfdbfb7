/*
 * Keeps a map from a bundle hash to its CRC, held as decimal text and mirrored in a plain text
 * file "crcs" under the persistent data path. The single instance loads the file when the class is
 * first used. add, delete and deleteAll change only memory until save writes the whole map back,
 * one "hash:crc" line per entry.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

public class BundleCrcManager
{
	Dictionary<string, string> dic = new Dictionary<string, string>();

	private BundleCrcManager()
	{
		this.loadFromFile();
	}

	private static BundleCrcManager _instance = new BundleCrcManager();
	public static BundleCrcManager Instance {
		get {
			return _instance;
		}
	}

	public void add(string hash, uint crc)
	{

		if (this.dic.ContainsKey (hash)) {
			this.dic[hash] = crc.ToString();
		} else {
			this.dic.Add (hash, crc.ToString());
		}
		
	}

	public bool has(string hash)
	{
		return this.dic.ContainsKey (hash);
	}

	public bool hasCrc(string crc) {
		// Compares stored text, so the crc must be given in the same decimal form uint.ToString
		// produces.
		return this.dic.ContainsValue (crc);
	}

	public void save() {
		this.saveToFile ();
	}


	public uint getCrc(string hash, uint defaultValue = 0)
	{
		if (this.has (hash)) {
			uint returnValue = defaultValue;
			// On a parse failure TryParse sets returnValue to 0, so an unreadable stored value
			// yields 0, not defaultValue.
			uint.TryParse(this.dic[hash], out returnValue);
			return returnValue;
		} else {
			return defaultValue;
		}

	}

	public void deleteAll()
	{
		this.dic.Clear ();
	}

	public void delete(string hash)
	{
		this.dic.Remove (hash);
	}

    /**
     * バージョンが異なる場合はクリアをしたいなどの運用の場合に使用
     * */
	public void deleteFile()
	{
		string path = UnityEngine.Application.persistentDataPath + "/crcs";
		// Memory is cleared and an empty file is rewritten only when the file exists; otherwise
		// the map is untouched.
		if (File.Exists (path)) {
			File.Delete (path);
			this.deleteAll();
			this.saveToFile();
		}
	}



	private void saveToFile() {

		string path = UnityEngine.Application.persistentDataPath + "/crcs";
        Debug.Log(path);

		string value = string.Empty;
		bool first = true;

		foreach (string key in this.dic.Keys) {
			if (first) {
				// Example: entries a→1 and b→2 give "a:1\nb:2", with no trailing newline.
				value = value + key + ":" + this.dic [key];
				first = false;
			} else {
				value = value + "\n" + key + ":" + this.dic[key];

			}
		}

		File.WriteAllText (path, value);
	}

	private void loadFromFile()
	{
		string path = UnityEngine.Application.persistentDataPath + "/crcs";

		if (File.Exists (path)) {

			string[] lines = File.ReadAllLines(path);

			foreach (string line in lines) {
				// The hash is the first piece and the CRC text the second; further pieces are
				// ignored.
				string[] datas = line.Split(':');
				this.dic.Add (datas[0], datas[1]);
			}
		}
	}
}
