/*
 * Supplies collision damage. This is the inspector Damage value, or the ColissionDamageBalancing
 * value once UpdateBalancing finds one through the nearest parent IBalancingProvider. It also
 * carries a DeathContext and a DoNotCollide flag for other code.
 */
using UnityEngine;
using aldetor.balancing;

namespace aldetor
{
  public class CollisionDamage : MonoBehaviour, IBalancingAware, IDeathContextAware
  {
    public float Damage;
    private float balancingColissionDamage = -1f;
    private bool balancingOverride;

    public float DamageOnCollision
    {
      get
      {
        if(balancingOverride)
        {
          return balancingColissionDamage;
        }
        return Damage;
      }
    }
    public bool DoNotCollide;

    public void SetDeathContext(DeathContext _context)
    {
      deathContext = _context;
    }

    private DeathContext deathContext;
    public DeathContext DeathContext
    {
      get
      {
        return deathContext;
      }
    }

    public void UpdateBalancing()
    {
      IBalancingProvider prov = GameUtil.GetNextParentComponent<IBalancingProvider>(gameObject);
      if(prov!=null)
      {

        ColissionDamageBalancing balancing = prov.GetBalancing().GetBalancing<ColissionDamageBalancing>();
        if(balancing != null)
        {
          balancingColissionDamage = balancing.GetColissionDamage();
          balancingOverride = true;
        }
      }
    }
    void OnDisable()
    {
      // Disabling drops the override, so a reused object reports Damage again until
      // UpdateBalancing runs.
      balancingOverride = false;
    }
  }
}
