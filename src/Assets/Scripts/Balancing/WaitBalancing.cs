/*
 * Holds a per-level integer wait time, starting at 0, for balancing types whose data type each
 * subclass supplies through GetBalancingDataType. Reads without a level use lookupLevel, and the
 * wait time is also the reported default value. Serialize tags the data with the subclass type
 * before writing the table.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor.balancing
{
  public abstract class WaitBalancing : Balancing
  {
    public GenericBalancingData<int> waitTime = new GenericBalancingData<int>(0);
    public abstract BalancingDataType GetBalancingDataType();

    #region Waittime
    public int GetWaitTime()
    {
      return GetWaitTime(lookupLevel);
    }

    public void SetOverride(List<int> _override)
    {
      waitTime.SetOverride(_override);
    }

    public void ClearOverride()
    {
      waitTime.ClearOverrides();
    }

    public override float GetDefaultValue(int _level)
    {
      return GetWaitTime(_level);
    }

    public int GetWaitTime(int _level)
    {
      return waitTime.Get(_level);
    }
    #endregion

    public override SerializableBalancingData Serialize()
    {
      SerializableBalancingData data = new SerializableBalancingData();
      data.SetType(GetBalancingDataType());
      data.WriteBalancing(waitTime);
      return data;
    }

    public override void Deserialize(SerializableBalancingData _data)
    {
      GenericBalancingData<int> waitTimeLoaded = _data.ReadIntBalancing();
      // A null read leaves the current wait time table, including its initial default, in place.
      if(waitTimeLoaded != null)
      {
        waitTime = waitTimeLoaded;
      }
    }
  }
}
