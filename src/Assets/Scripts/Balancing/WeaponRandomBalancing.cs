/*
 * Holds a per-level randomness value, starting at 0, for one weapon type, read at lookupLevel
 * unless a level is given. Serialize writes the category, type, weapon type as a float and the
 * table. Deserialize reads the weapon type and then the table, in that order.
 */
using UnityEngine;

namespace aldetor.balancing
{
  public class WeaponRandomBalancing : WeaponBalancing
  {
    /// <summary>
    /// Private, so it changes only through SetWeaponType or Deserialize.
    /// </summary>
    private WeaponType weaponType;
    public GenericBalancingData<float> randomness = new GenericBalancingData<float>(0.0f);

    #region Randomness
    public float GetRandomness()
    {
      return GetRandomness(lookupLevel);
    }

    public float GetRandomness(int _level)
    {
      return randomness.Get(_level);
    }
    #endregion

    public override SerializableBalancingData Serialize()
    {
      SerializableBalancingData data = new SerializableBalancingData();
      data.SetCategory(Category);
      data.SetType(BalancingDataType.WeaponRandom);
      data.WriteFloat((int)weaponType);
      data.WriteBalancing(randomness);
      return data;
    }

    public override void Deserialize(SerializableBalancingData _data)
    {
      SetCategory(_data.Category);
      weaponType = (WeaponType)_data.ReadFloat();
      // A null read keeps the current randomness table.
      GenericBalancingData<float> randomnessLoaded = _data.ReadFloatBalancing();
      if(randomnessLoaded != null)
      {
        randomness = randomnessLoaded;
      }
    }

    public override float GetDefaultValue(int _level)
    {
      return GetRandomness(_level);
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
