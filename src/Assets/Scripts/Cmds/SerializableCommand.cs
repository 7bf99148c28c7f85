/*
 * Stores a command's settings in separate typed lists, each with its own read cursor. Push calls
 * append, and Read calls consume values in the order they were pushed within each type. A float
 * read never moves the int cursor, so a writer and its reader only need to agree on the order
 * within each list. Reads past the end or on a list never created return defaults (0, false, empty
 * string, null, a new PointWithTime) instead of throwing. Bools are stored as ints and vectors as
 * points with time 0, so they share those lists' cursors. Nested SerializableData is flattened
 * into the same lists, led by four counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    [Serializable]
    public class SerializableCommand
    {
        /// <summary>
        /// Cursors are excluded from serialization; they only track reading progress in the current
        /// pass.
        /// </summary>
        [NonSerialized] int intsIdx = 0;
        [NonSerialized] int longsIdx = 0;
        [NonSerialized] int pointsIdx = 0;
        [NonSerialized] int floatsIdx = 0;
        [NonSerialized] int uniqueIdx = 0;
        [NonSerialized] int stringsIdx = 0;
        [NonSerialized] int gameObjectsIdx = 0;

        public CommandType type;

        public List<UniqueId> uniqueIds;
        public List<float> floats;
        public List<PointWithTime> points;
        public List<int> ints;
        public List<long> longs;
        public List<string> strings;
        public List<UnityEngine.Object> gameObjects;

        /// <summary>
        /// Rewinds every cursor so the same data can be read again from the start.
        /// </summary>
        public void ResetReader()
        {
            intsIdx = 0;
            longsIdx = 0;
            pointsIdx = 0;
            floatsIdx = 0;
            uniqueIdx = 0;
            stringsIdx = 0;
            gameObjectsIdx = 0;
        }

        /// <summary>
        /// Counts are pushed first so ReadSerializableData knows how many values of each kind to
        /// take. For example, 2 ints and 1 string append 2, 0, 1, 0 and then both ints to the ints
        /// list, and one entry to strings.
        /// </summary>
        public void PushSerializableData(SerializableData _data)
        {
            PushInt(_data.integers.Count);
            PushInt(_data.longs.Count);
            PushInt(_data.strings.Count);
            PushInt(_data.gameObjects.Count);

            for(int i=0; i<_data.integers.Count; i++)
            {
                PushInt(_data.integers[i]);
            }

            for(int i=0; i<_data.longs.Count; i++)
            {
                PushLong(_data.longs[i]);
            }

            for(int i=0; i<_data.strings.Count; i++)
            {
                PushString(_data.strings[i]);
            }

            for(int i=0; i<_data.gameObjects.Count; i++)
            {
                PushObject(_data.gameObjects[i]);
            }
        }

        /// <summary>
        /// Must be called at the same cursor positions as the matching PushSerializableData. The
        /// result's own cursors are rewound before it is returned.
        /// </summary>
        public SerializableData ReadSerializableData()
        {
            int intCount = ReadInt();
            int longCount = ReadInt();
            int strCount = ReadInt();
            int objCount = ReadInt();

            SerializableData result = new SerializableData();

            for(int i=0; i<intCount; i++)
            {
                result.PushInt(ReadInt());
            }

            for(int i=0; i<longCount; i++)
            {
                result.PushLong(ReadLong());
            }

            for(int i=0; i<strCount; i++)
            {
                result.PushString(ReadString());
            }

            for(int i=0; i<objCount; i++)
            {
                result.PushGameObject(ReadObject());
            }

            result.ResetReader();

            return result;
        }

        public void PushObject(UnityEngine.Object _value)
        {
            if(gameObjects == null)
                gameObjects = new List<UnityEngine.Object>();
            gameObjects.Add(_value);
        }

        public UnityEngine.Object ReadObject()
        {
            UnityEngine.Object result = null;

            if(gameObjects != null && gameObjectsIdx < gameObjects.Count)
            {
                result = gameObjects[gameObjectsIdx];
                gameObjectsIdx++;
            }

            return result;
        }

        public void PushString(string _value)
        {
            if(strings == null)
                strings = new List<string>();
            strings.Add(_value);
        }

        public string ReadString()
        {
            string result = string.Empty;

            if(strings != null && stringsIdx < strings.Count)
            {
                result = strings[stringsIdx];
                stringsIdx++;
            }

            return result;
        }

        public void PushUniqueId(UniqueId _value)
        {
            if(uniqueIds == null)
                uniqueIds = new List<UniqueId>();
            uniqueIds.Add(_value);
        }

        public UniqueId ReadUniqueId()
        {
            UniqueId result = null;

            if(uniqueIds != null && uniqueIdx < uniqueIds.Count)
            {
                result = uniqueIds[uniqueIdx];
                uniqueIdx++;
            }

            return result;
        }

        public void PushFloat(float _value)
        {
            if(floats == null)
                floats = new List<float>();
            floats.Add(_value);
        }

        public float ReadFloat()
        {
            float result = 0;

            if(floats != null && floatsIdx < floats.Count)
            {
                result = floats[floatsIdx];
                floatsIdx++;
            }

            return result;
        }

        public void PushInt(int _value)
        {
            if(ints == null)
                ints = new List<int>();
            ints.Add(_value);
        }

        public int ReadInt()
        {
            int result = 0;

            if(ints != null && intsIdx < ints.Count)
            {
                result = ints[intsIdx];
                intsIdx++;
            }

            return result;
        }

        public void PushLong(long _value)
        {
            if(longs == null)
                longs = new List<long>();
            longs.Add(_value);
        }

        public long ReadLong()
        {
            long result = 0;

            if(longs != null && longsIdx < longs.Count)
            {
                result = longs[longsIdx];
                longsIdx++;
            }

            return result;
        }

        public void PushBool(bool _value)
        {
            int val = 0;

            if(_value == true)
                val = 1;

            PushInt(val);
        }

        public bool ReadBool()
        {
            // Any positive int reads as true, which covers the 1 written by PushBool as well as
            // larger values.
            return ReadInt() > 0;
        }

        public void PushPoint(PointWithTime _point)
        {
            if(points == null)
                points = new List<PointWithTime>();
            points.Add(_point);
        }

        public void PushPoints(List<PointWithTime> _points)
        {
            for(int i=0; i<_points.Count; ++i)
                PushPoint(_points[i]);
        }

        public PointWithTime ReadPoint()
        {
            // A fresh PointWithTime is the fallback when no point is left.
            PointWithTime result = new PointWithTime();
            if(points != null && pointsIdx < points.Count)
            {
                result = points[pointsIdx];
                pointsIdx++;
            }

            return result;
        }

        /// <summary>
        /// Stored as a point with time 0, so vectors and path points share one list and one cursor.
        /// ReadVector must be called at the same place where PushVector was.
        /// </summary>
        public void PushVector(Vector3 _point)
        {
            PointWithTime p = new PointWithTime();
            p.point = _point;
            p.time = 0.0f;

            PushPoint(p);
        }

        public Vector3 ReadVector()
        {
            return ReadPoint().point;
        }

        /// <summary>
        /// Copies everything from the cursor to the end and moves the cursor past it, returning an
        /// empty list when nothing is left. Any vectors meant to come before the path must be read
        /// before this call.
        /// </summary>
        public List<PointWithTime> ReadRemainingPoints()
        {
            List<PointWithTime> result = new List<PointWithTime>();
            if(points != null && pointsIdx < points.Count)
            {
                for(int i=pointsIdx; i<points.Count; ++i)
                {
                    result.Add(points[i]);
                }

                pointsIdx = points.Count;
            }

            return result;
        }
    }
}
