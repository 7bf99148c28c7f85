/*
 * Holds a per-level seek strength, starting at 0, for one weapon type, read at lookupLevel unless
 * a level is given. Serialize writes the type, category, weapon type cast to float and the table.
 * Deserialize reads the weapon type before the table, matching that order.
 */
using UnityEngine;

namespace aldetor.balancing
{
  public class WeaponSeekBalancing : WeaponBalancing
  {
    /// <summary>
    /// Private, so it changes only through SetWeaponType or Deserialize.
    /// </summary>
    private WeaponType weaponType;
    public GenericBalancingData<float> seekStrength = new GenericBalancingData<float>(0.0f);

    #region SeekStrength
    public float GetSeekStrength()
    {
      return GetSeekStrength(lookupLevel);
    }

    public float GetSeekStrength(int _level)
    {
      return seekStrength.Get(_level);
    }
    #endregion

    public override SerializableBalancingData Serialize()
    {
      SerializableBalancingData data = new SerializableBalancingData();
      data.SetType(BalancingDataType.WeaponSeek);
      data.SetCategory(Category);
      data.WriteFloat((int)weaponType);
      data.WriteBalancing(seekStrength);
      return data;
    }

    public override void Deserialize(SerializableBalancingData _data)
    {
      SetCategory(_data.Category);
      weaponType = (WeaponType)_data.ReadFloat();
      GenericBalancingData<float> seekLoaded = _data.ReadFloatBalancing();
      if(seekLoaded != null)
      {
        seekStrength = seekLoaded;
      }
    }

    /// <summary>
    /// Seek strength is the value reported as this balancing's default.
    /// </summary>
    public override float GetDefaultValue(int _level)
    {
      return GetSeekStrength(_level);
    }

    public override WeaponType GetWeaponType()
    {
      return weaponType;
    }

    public override void SetWeaponType(WeaponType _type)
    {
      weaponType = _type;
    }
  }
}
