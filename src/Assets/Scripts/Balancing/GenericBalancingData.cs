/*
 * Stores a per-level value table with a fallback default, and serializes such tables and plain
 * floats into one float list. GenericBalancingData answers Get from an override list when one is
 * set, and otherwise from its own array, which Set grows on demand. SerializableBalancingData
 * writes each table as length, default, then values, and reads them back through a single cursor,
 * so reads must follow the exact order of the writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor.balancing
{
    public class GenericBalancingData<T>
    {
        private T defaultValue;
        /// <summary>
        /// Overrides exist only at runtime and replace the whole table while set.
        /// </summary>
        [NonSerialized]
        private List<T> overrideData;

        /// <summary>
        /// Starts with one slot holding default(T), not defaultValue, so Get(0) returns default(T)
        /// until Set(0, ...) is called.
        /// </summary>
        private T[] data = new T[1];

        public GenericBalancingData(T _default)
        {
            defaultValue = _default;
        }

        public T DefaultValue
        {
            get { return defaultValue; }
        }

        public void SetOverride(List<T> _overrideData)
        {
            overrideData = _overrideData;
        }

        public void ClearOverrides()
        {
            overrideData = null;
        }

        /// <summary>
        /// Growing keeps existing entries and fills only new gaps with defaultValue. For example,
        /// with length 1, Set(3, 5) makes length 4, puts defaultValue in slots 1 and 2, and 5 in
        /// slot 3. A negative index throws.
        /// </summary>
        public void Set(int _idx, T _val)
        {
            if (_idx >= data.Length)
            {
                T[] tmp = new T[_idx + 1];
                for (int i = 0; i < data.Length; i++)
                {
                    tmp[i] = data[i];
                }
                for (int i = data.Length; i < tmp.Length; i++)
                {
                    tmp[i] = defaultValue;
                }
                data = tmp;
            }
            data[_idx] = _val;
        }


        /// <summary>
        /// Any index outside the override list, negative or too large, falls back to defaultValue.
        /// </summary>
        T GetOverrideData(int _idx)
        {
            if (_idx >= overrideData.Count)
            {
                return defaultValue;
            }
            if (_idx < 0)
            {
                return defaultValue;
            }
            return overrideData[_idx];
        }

        public T Get(int _idx)
        {
            // A set override fully hides data, even for levels the override list is too short to
            // cover.
            if (overrideData!=null)
            {
                return GetOverrideData(_idx);
            }

            if (_idx >= data.Length)
            {
                return defaultValue;
            }
            if (_idx < 0)
            {
                return defaultValue;
            }
            return data[_idx];
        }

        public T[] GetRawData()
        {
            return data;
        }
        /// <summary>
        /// Stores the given array itself, so later changes to that array show through Get.
        /// </summary>
        public void SetRawData(T[] _data)
        {
            data = _data;
        }
    }

    [Serializable]
    public class SerializableBalancingData
    {
        public BalancingDataType Type;
        public MissionCategory Category;
        public List<float> serializedData = new List<float>();

        public void SetType(BalancingDataType _type)
        {
            Type = _type;
        }

        public void SetCategory(MissionCategory _category)
        {
            Category = _category;
        }

        /// <summary>
        /// Layout is length, default, then each value. For example, values {3, 7} with default 1
        /// append 2, 1, 3, 7.
        /// </summary>
        public void WriteBalancing(GenericBalancingData<float> _data)
        {
            var tmp = _data.GetRawData();
            serializedData.Add(tmp.Length);
            serializedData.Add(_data.DefaultValue);
            for (int i = 0; i < tmp.Length; i++)
            {
                serializedData.Add(tmp[i]);
            }
        }

        /// <summary>
        /// Int tables use the same layout, with each int stored as a float.
        /// </summary>
        public void WriteBalancing(GenericBalancingData<int> _data)
        {
            var tmp = _data.GetRawData();
            serializedData.Add(tmp.Length);
            serializedData.Add(_data.DefaultValue);
            for (int i = 0; i < tmp.Length; i++)
            {
                serializedData.Add(tmp[i]);
            }
        }

        public void WriteFloat(float _val)
        {
            serializedData.Add(_val);
        }

        /// <summary>
        /// Shared read cursor for all Read methods. It only moves forward, so call ResetReader
        /// before reading the same data again.
        /// </summary>
        int idx = 0;
        public void ResetReader()
        {
            idx = 0;
        }

        /// <summary>
        /// Returns null once the cursor is past the end. Otherwise it reads the length and default,
        /// copies that many values, and advances by length + 2.
        /// </summary>
        public GenericBalancingData<float> ReadFloatBalancing()
        {
            if (idx >= serializedData.Count)
            {
                return null;
            }
            var len = (int)serializedData[idx];
            var result = new GenericBalancingData<float>(serializedData[idx + 1]);
            var tmp = new float[len];
            for (int i = 0; i < len; i++)
            {
                tmp[i] = serializedData[idx + 2 + i];
            }
            idx += len + 2;
            result.SetRawData(tmp);
            return result;
        }

        public GenericBalancingData<int> ReadIntBalancing()
        {
            if (idx >= serializedData.Count)
            {
                return null;
            }
            var len = (int)serializedData[idx];
            // The float entries are cast back to int, which drops any fractional part.
            var result = new GenericBalancingData<int>((int)serializedData[idx + 1]);
            var tmp = new int[len];
            for (int i = 0; i < len; i++)
            {
                tmp[i] = (int)serializedData[idx + 2 + i];
            }
            idx += len + 2;
            result.SetRawData(tmp);
            return result;
        }

        /// <summary>
        /// Consumes one entry. Past the end it returns 0 and doesn't move the cursor.
        /// </summary>
        public float ReadFloat()
        {
            if (idx >= serializedData.Count)
            {
                return 0;
            }
            var result = serializedData[idx];
            idx++;
            return result;
        }
    }
}
