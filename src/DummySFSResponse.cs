/*
 * Builds a server extension response from typed key/value lists set in the Unity inspector. The
 * obj property packs every list into an SFSObject, and Fire raises SFS's ExtensionResponseReceived
 * event with key as the command name. Listeners therefore run just as they do for a reply that
 * comes from the server.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;

public class DummySFSResponse : MonoBehaviour {
	public string key;

	[Serializable]
	public class BoolValue {
		public string key;
		public bool val;
	}
	[Serializable]
	public class IntValue {
		public string key;
		public int val;
	}
	[Serializable]
	public class DoubleValue {
		public string key;
		public double val;
	}
	[Serializable]
	public class StringValue {
		public string key;
		public string val;
	}
	[Serializable]
	public class IntArray {
		public string key;
		public int[] val;
	}
	[Serializable]
	public class DoubleArray {
		public string key;
		public double[] val;
	}
	[Serializable]
	public class StringArray {
		public string key;
		public string[] val;
	}
	public BoolValue[] bools = new BoolValue[0];
	public IntValue[] ints = new IntValue[0];
	public DoubleValue[] doubles = new DoubleValue[0];
	public StringValue[] strings = new StringValue[0];
	public IntArray[] intArrays = new IntArray[0];
	public DoubleArray[] doubleArrays = new DoubleArray[0];
	public StringArray[] stringArrays = new StringArray[0];

	private SFSObject _obj;
	public SFSObject obj {
		get {
			// A new SFSObject is built on every read, so edits made in the inspector show up on
			// the next read and no earlier result is reused. Entries are added list by list, in
			// the order bools, ints, doubles, strings, then the three array lists.
			_obj = new SFSObject();
			
			for(int i=0; i<bools.Length; i++) {
				_obj.PutBool(bools[i].key, bools[i].val);
			}
			for(int i=0; i<ints.Length; i++) {
				_obj.PutInt(ints[i].key, ints[i].val);
			}
			for(int i=0; i<doubles.Length; i++) {
				_obj.PutDouble(doubles[i].key, doubles[i].val);
			}
			for(int i=0; i<strings.Length; i++) {
				_obj.PutUtfString(strings[i].key, strings[i].val);
			}
			for(int i=0; i<intArrays.Length; i++) {
				_obj.PutIntArray(intArrays[i].key, intArrays[i].val);
			}
			for(int i=0; i<doubleArrays.Length; i++) {
				_obj.PutDoubleArray(doubleArrays[i].key, doubleArrays[i].val);
			}
			for(int i=0; i<stringArrays.Length; i++) {
				_obj.PutUtfStringArray(stringArrays[i].key, stringArrays[i].val);
			}

			return _obj;
		}
	}
	public void Fire() {
		// This goes through SFS's static event; with no subscribers nothing happens, otherwise
		// each handler runs before Fire returns.
		SFS.FireExtensionResponseReceived(key, obj);	
	}
}
