/*
 * Stores values in four typed lists that can be serialized. Values are written with Push calls and
 * read back in the same order with Read calls, each type keeping its own read cursor. Reading past
 * the end of a list returns 0 or null rather than failing. A nested instance is flattened into the
 * same lists after its four counts, so ReadSerializableData has to be called where the matching
 * PushSerializableData was written in the sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor {

	[ Serializable() ]
	public class SerializableData {

		public List<int>		integers	= new List<int>();
		public List<long>		longs		= new List<long>();
		public List<string>		strings		= new List<string>();
		public List<UnityEngine.Object>	gameObjects	= new List<UnityEngine.Object>();

		/// <summary>
		/// Read cursors are not serialized, so they start at zero on a fresh instance. ResetReader
		/// rewinds them for another pass.
		/// </summary>
		[System.NonSerialized]
		private int integerIdx;
		[System.NonSerialized]
		private int longIdx;
		[System.NonSerialized]
		private int stringIdx;
		[System.NonSerialized]
		private int gameObjectIdx;

		public void ResetReader() {
			integerIdx = 0;
			longIdx = 0;
			stringIdx = 0;
			gameObjectIdx = 0;
		}

		public void PushSerializableData(SerializableData _data) {
			// The counts come first so the reader knows how many entries of each type belong to
			// the nested data. For example, counts 2,0,1,0 are followed in the integer list by the
			// two ints, while the one string goes to the string list.
			PushInt(_data.integers.Count);
			PushInt(_data.longs.Count);
			PushInt(_data.strings.Count);
			PushInt(_data.gameObjects.Count);
			for (int i = 0; i < _data.integers.Count; i++) {
				PushInt(_data.integers[i]);
			}
			for (int i = 0; i < _data.longs.Count; i++) {
				PushLong(_data.longs[i]);
			}
			for (int i = 0; i < _data.strings.Count; i++) {
				PushString(_data.strings[i]);
			}
			for (int i = 0; i < _data.gameObjects.Count; i++) {
				PushGameObject(_data.gameObjects[i]);
			}
		}

		public SerializableData ReadSerializableData() {
			int intCount = ReadInt();
			int longCount = ReadInt();
			int strCount = ReadInt();
			int goCount = ReadInt();
			SerializableData data = new SerializableData();
			for (int i = 0; i < intCount; i++) {
				data.PushInt(ReadInt());
			}
			for (int i = 0; i < longCount; i++) {
				data.PushLong(ReadLong());
			}
			for (int i = 0; i < strCount; i++) {
				data.PushString(ReadString());
			}
			for (int i = 0; i < goCount; i++) {
				data.PushGameObject(ReadGameObject());
			}
			// Rewinds the new instance's cursors so it is read from its first value.
			data.ResetReader();
			return data;
		}

		public void PushInt(int _val) {
			// A null list is replaced with an empty one before adding.
			if (integers == null) {
				integers = new List<int>();
			}
			integers.Add(_val);
		}

		public int ReadInt() {
			int res = 0;
			// A null or exhausted list yields 0 without moving the cursor, which a caller cannot
			// tell apart from a stored 0.
			if (integers != null && integerIdx < integers.Count) {
				res = integers[integerIdx];
				integerIdx++;
			}
			return res;
		}

		public void PushLong(long _val) {
			if (longs == null) {
				longs = new List<long>();
			}
			longs.Add(_val);
		}

		public long ReadLong() {
			long res = 0;
			if (longs != null && longIdx < longs.Count) {
				res = longs[longIdx];
				longIdx++;
			}
			return res;
		}

		public void PushString(string _val) {
			if (strings == null) {
				strings = new List<string>();
			}
			strings.Add(_val);
		}

		public string ReadString() {
			string res = null;
			if (strings != null && stringIdx < strings.Count) {
				res = strings[stringIdx];
				stringIdx++;
			}
			return res;
		}

		public void PushGameObject(UnityEngine.Object _val) {
			if (gameObjects == null) {
				gameObjects = new List<UnityEngine.Object>();
			}
			gameObjects.Add(_val);
		}

		public UnityEngine.Object ReadGameObject() {
			UnityEngine.Object res = null;
			if (gameObjects != null && gameObjectIdx < gameObjects.Count) {
				res = gameObjects[gameObjectIdx];
				gameObjectIdx++;
			}
			return res;
		}

	}

}
