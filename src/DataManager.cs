/*
 * Keeps one PersistedData record in a static so any code can read or change it, and saves or loads
 * it as JSON in a file under the app's persistent data path. Awake must run before save or load,
 * since it sets the file path and the instance that load writes into.
 */
using UnityEngine;
using System.IO;
using System;

public class DataManager : MonoBehaviour {
	static DataManager instance;

	public PersistedData data = new PersistedData();

	private static string fileLocation;

	public static PersistedData persistentData = new PersistedData();

	void saveIns() {
		save();
	}

	// Use this for initialization
	void Awake () {
		instance = this;
		// The record edited in the inspector becomes the shared one, so its values stay in use
		// unless load finds a readable file.
		persistentData = data;
		fileLocation = Application.persistentDataPath + "/screenshot.png";
		load ();
		print (fileLocation);
	}

	public static void save() {
		File.WriteAllText(fileLocation, JsonUtility.ToJson(persistentData));
	}

	public static void load() {
		if(File.Exists(fileLocation)) {
			PersistedData loaded = null;
			try {
				loaded = JsonUtility.FromJson<PersistedData>(File.ReadAllText(fileLocation));
			} catch (ArgumentException) {
				loaded = null;
			}
			if(loaded != null) {
				persistentData = loaded;
				instance.data = persistentData;
			}
		}
	}
}

[Serializable]
public class PersistedData {
	public string gameVersion;
	public int bestScore;

	public string u;
	public string p;
}
