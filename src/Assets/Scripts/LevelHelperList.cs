/*
 * Builds copies of the helper entries with their positions moved from offsets against this
 * object's world position to offsets from a given reference point. HelperList itself is left
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor
{
    public class LevelHelperList : MonoBehaviour
    {
        public List<LevelHelper> HelperList;

        public List<LevelHelper> GetRelativeHelperPositions(Vector3 _referenced)
        {
            List<LevelHelper> returnList = new List<LevelHelper>();

            for (int i = 0; i < HelperList.Count; i++)
            {
                LevelHelper helper = HelperList[i];
                // The helper's position is added unrotated, e.g. object at (10,0,0), helper at
                // (1,0,0) and reference (5,0,0) give (6,0,0); the rotation is copied as is.
                returnList.Add(new LevelHelper { Name = helper.Name, Position = transform.position + helper.Position - _referenced, Rotation = helper.Rotation });
            }

            return returnList;
        }
    }
}
