/*
 * Controls one boss piece. It starts with its Enemy, Destructible and weapon components disabled,
 * and its colliders too unless ColliderStaysActive is set, and enables them once every part in
 * Dependency is destructed. Activation happens at most once. With an Animation assigned, that
 * animation plays first and Update enables the components when playback stops. After activation
 * the part forwards its Destructible's destruction and explosion through Destructed and Exploded,
 * and drops its assigned stars on explosion.
 */
using UnityEngine;
using System;
using aldetor;

namespace aldetor
{
  public class BossPart : MonoBehaviour
  {
    private Destructible destructibleComp;

    public Animation animation;
    private bool waitForAnim;

    /// <summary>
    /// Explode delegate. gibt reference auf diesen Bosspart an callback zurück
    /// </summary>
    public event Action<BossPart> Exploded;
    public event Action<BossPart> Destructed;

    /// <summary>
    /// Parts that must all be destructed before this one activates; null or empty means there is no
    /// precondition.
    /// </summary>
    public BossPart[] Dependency;
    private int dropableStars;
    private bool activated;

    public bool ColliderStaysActive;

    public void SetDropableStars(int _count)
    {
      dropableStars = _count;
    }

    void Awake()
    {
      destructibleComp = GetComponentInChildren<Destructible>();
    }

    void OnEnable()
    {
      deactivateComponents();
    }

    public bool IsDestructed
    {
      get
      {
        return destructibleComp.IsDestructed;
      }
    }

    /// <summary>
    /// Stops at the first dependency not yet destructed. With A destructed and B not, nothing
    /// happens until a later call finds B destructed as well.
    /// </summary>
    public void CheckDependenciesAndActivate()
    {
      bool dependencyOk = true;
      if(Dependency != null && Dependency.Length > 0)
      {
        for(int i = 0; i < Dependency.Length; i++)
        {
          BossPart bp =  Dependency[i];
          if(!bp.IsDestructed)
          {
            dependencyOk = false;
            break;
          }

        }
      }

      if(dependencyOk)
      {
        ActivatePart();
      }
    }

    public void ActivatePart()
    {
      // Repeated calls from the boss's re-checks do nothing once activated is set; OnEnable clears
      // it through deactivateComponents.
      if(!activated)
      {
        activated = true;
        if(animation != null)
        {
          animation.Play();
          waitForAnim = true;
        }
        else
        {
          activateComponents();
        }
      }
    }

    void Update()
    {
      // Components come on in the first frame in which the started animation is no longer playing.
      if(waitForAnim)
      {
        if(animation != null)
        {
          if(!animation.isPlaying)
          {
            waitForAnim = false;
            activateComponents();
          }
        }
      }
    }

    private void activateComponents()
    {
      // Registration and subscription happen only here, so a part that is never activated never
      // raises Exploded or Destructed.
      EnemyManager.Instance.AddEnemy(destructibleComp);
      this.destructibleComp.OnExplosion += onExplosion;
      this.destructibleComp.OnDestruction += onDestruction;

      GameUtil.OnAllComponents<Enemy>(gameObject, true, (_enemy) =>
      {
        _enemy.enabled = true;
      });

      GameUtil.OnAllComponents<Destructible>(gameObject, true, (_destructible) =>
      {
        _destructible.enabled = true;
      });

      GameUtil.OnAllComponents<IWeapon>(gameObject, true, (_wpn) =>
      {
        MonoBehaviour mb = _wpn as MonoBehaviour;
        if(mb != null)
        { mb.enabled = true; }
        _wpn.ActivateWeapon(false);
      });

      GameUtil.OnAllComponents<Collider>(gameObject, true, (_collider) =>
      {
        _collider.enabled = true;
      });

    }



    private void deactivateComponents()
    {
      activated = false;
      GameUtil.OnAllComponents<Enemy>(gameObject, true, (_enemy) =>
      {
        _enemy.enabled = false;
      });

      GameUtil.OnAllComponents<Destructible>(gameObject, true, (_destructible) =>
      {
        _destructible.enabled = false;
      });

      GameUtil.OnAllComponents<IWeapon>(gameObject, true, (_wpn) =>
      {
        MonoBehaviour mb = _wpn as MonoBehaviour;
        if(mb != null)
        { mb.enabled = false; }
        _wpn.DeactivateWeapon(false);
      });

      // With ColliderStaysActive, colliders stay enabled while the rest of the part is inactive.
      if(!ColliderStaysActive)
      {
        GameUtil.OnAllComponents<Collider>(gameObject, true, (_collider) =>
        {
          _collider.enabled = false;
        });
      }
    }

    private void onDestruction(GameObject _gameObject)
    {
      destructibleComp.OnDestruction -= onDestruction;
      if(Destructed != null)
      {
        Destructed(this);
      }

    }

    private void onExplosion(GameObject _gameObject)
    {
      destructibleComp.OnExplosion -= onExplosion;
      EnemyManager.Instance.RemoveEnemy(destructibleComp);
      // The stars assigned by Boss.OnEnable spawn at this part's position.
      LevelManager.Instance.SpawnCollectables(transform.position, dropableStars);
      if(Exploded != null)
      {
        Exploded(this);
      }
    }

  }
}
