/*
 * Stores per-level damage and reload factors, both starting at 1.0, and a magazine increment
 * starting at 0, for one weapon type. Each getter without a level reads at lookupLevel. Serialize
 * writes the type, category and weapon type, then the three tables in a fixed order. Deserialize
 * reads them back in that same order, so the two methods must change together.
 */
using UnityEngine;

namespace aldetor.balancing
{
  [System.Serializable]
  public class WeaponBaseBalancing : WeaponBalancing
  {
    public WeaponType weaponType;
    public GenericBalancingData<float> damageFactor = new GenericBalancingData<float>(1.0f);
    public GenericBalancingData<float> reloadFactor = new GenericBalancingData<float>(1.0f);
    public GenericBalancingData<int> magazineInc = new GenericBalancingData<int>(0);

    #region Damage
    public float GetDamageFactor()
    {
      return GetDamageFactor(lookupLevel);
    }

    public float GetDamageFactor(int _level)
    {
      return damageFactor.Get(_level);
    }
    #endregion

    #region Reloadtime
    public float GetReloadFactor()
    {
      return GetReloadFactor(lookupLevel);
    }

    public float GetReloadFactor(int _level)
    {
      return reloadFactor.Get(_level);
    }
    #endregion

    #region MagazineIncrement
    public int GetMagazineIncrement()
    {
      return GetMagazineIncrement(lookupLevel);
    }

    public int GetMagazineIncrement(int _level)
    {
      return magazineInc.Get(_level);
    }
    #endregion

    public override SerializableBalancingData Serialize()
    {
      SerializableBalancingData data = new SerializableBalancingData();
      data.SetType(BalancingDataType.WeaponBase);
      data.SetCategory(Category);
      // The weapon type enum is stored as its integer cast to float, and Deserialize casts the
      // float back to WeaponType.
      data.WriteFloat((int)weaponType);
      data.WriteBalancing(damageFactor);
      data.WriteBalancing(reloadFactor);
      data.WriteBalancing(magazineInc);
      return data;
    }

    public override void Deserialize(SerializableBalancingData _data)
    {
      SetCategory(_data.Category);
      weaponType = (WeaponType)_data.ReadFloat();
      // Each table is replaced only when its read returns non-null, so a missing entry keeps the
      // field's initial value.
      GenericBalancingData<float> damageLoaded = _data.ReadFloatBalancing();
      if(damageLoaded != null)
      {
        damageFactor = damageLoaded;
      }

      GenericBalancingData<float> reloadLoaded = _data.ReadFloatBalancing();
      if(reloadLoaded != null)
      {
        reloadFactor = reloadLoaded;
      }

      GenericBalancingData<int> magInLoaded = _data.ReadIntBalancing();
      if(magInLoaded != null)
      {
        magazineInc = magInLoaded;
      }
    }

    /// <summary>
    /// The damage factor is the value this balancing reports as its default.
    /// </summary>
    public override float GetDefaultValue(int _level)
    {
      return GetDamageFactor(_level);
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
