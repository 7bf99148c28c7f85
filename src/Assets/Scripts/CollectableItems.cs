/*
 * Moves collectable pickups. CollectableItemManager is a lazily created singleton list that items
 * join in Awake and leave in OnDestroy; CollectableItemManagerBehaviour drives its CallUpdate each
 * frame. Items spawned in game drift along Vector3.back in world space. Other items are kept as an
 * offset from the player's ship and are first thrown forward with easing. Both kinds are pulled
 * toward a living player inside the magnet radius and released to the pool when they leave the
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor;
using aldetor.util;

namespace aldetor
{
  public class CollectableItemManager
  {
    private static CollectableItemManager instance;

    private List<CollectableItem> knownItems = new List<CollectableItem>();
    public static CollectableItemManager Instance
    {
      get
      {
        if(instance == null)
        { instance = new CollectableItemManager(); }
        return instance;
      }
    }
    public void Add(CollectableItem _item)
    {
      knownItems.Add(_item);
    }
    public void Remove(CollectableItem _item)
    {
      knownItems.Remove(_item);
    }
    /// <summary>
    /// Disabled items stay in the list and return early, so only destroyed items stop being
    /// visited.
    /// </summary>
    public void CallUpdate(float _dt)
    {
      for(int i = 0; i < knownItems.Count; i++)
      {
        knownItems[i].Update_internal(_dt);
      }
    }
  }

  public class CollectableItem : MonoBehaviour
  {
    public float minIntitalSpeed = 3f;
    public float maxIntitalSpeed = 10f;
    private Vector3 offset;
    public float floatingSpeed;
    private ValueEasing speedEasing;

    /// <summary>
    /// The squared magnet radius lets distance checks use sqrMagnitude; Magnetism 4 gives 16.
    /// </summary>
    private float magnetDistanceSqr;
    public float MagnetSpeed = 3.0f;
    private float speed;

    public bool isInGameSpawned;

    private Rigidbody rigidbody;
    private Plane groundPlane;

    private bool isActive;

    private PlayerShip player;

    private Camera mainCamera;

    void Awake()
    {
      CollectableItemManager.Instance.Add(this);

      mainCamera = Camera.main;
    }

    void OnDestroy()
    {
      CollectableItemManager.Instance.Remove(this);
    }

    void OnDisable()
    {
      isActive = false;
    }

    void OnEnable()
    {
      isActive = true;
      player = LevelManager.Instance.Player;
      if(!isInGameSpawned)
      {
        // The offset fixes the item's place relative to the ship at spawn, so the item travels
        // with the ship.
        offset = transform.position - player.ShipPosition;

        // Its Current value scales the forward throw speed until EndReached.
        speedEasing = new ValueEasing(1, 0, 2f, SplineEasing.QuadOut);
      }

      magnetDistanceSqr = LevelManager.Instance.Player.Magnetism;
      magnetDistanceSqr *= magnetDistanceSqr;

      speed = UnityEngine.Random.Range(minIntitalSpeed, maxIntitalSpeed);

      rigidbody = GetComponent<Rigidbody>();
      groundPlane = new Plane(Vector3.up, Vector3.zero);
    }

    public void Update_internal(float _dt)
    {
      if(!isActive)
      {
        return;
      }
      Vector3 pos = transform.position;
      float tscale = _dt * TimeManager.UnconstrainedTimeScale;

      Vector3 driftDirection = Vector3.back;


      if(isInGameSpawned)
      {
        pos += driftDirection * floatingSpeed * tscale;

        if(player.IsAlive)
        {
          Vector3 ppos = player.transform.position;
          Vector3 toPlayer = ppos - pos;
          float dist = toPlayer.sqrMagnitude;
          if(dist < magnetDistanceSqr)
          {
            // Pull grows as the item gets closer. At half the squared radius the factor is 1 - 0.5
            // = 0.5, giving MagnetSpeed * 0.2 * 0.5 per unit of scaled time, and at the edge of
            // the radius it falls to 0.
            pos += toPlayer.normalized * MagnetSpeed * 0.2f * (1.0f - (dist / magnetDistanceSqr)) * tscale;
          }
        }


        rigidbody.MovePosition(pos);
      }
      else
      {
        offset += driftDirection * floatingSpeed * tscale;

        if(speedEasing != null)
        {
          speedEasing.Increase(tscale);

          offset += transform.rotation*Vector3.forward * speed * speedEasing.Current*tscale;
          if(speedEasing.EndReached)
          {
            speedEasing = null;
          }
        }



        if(player.IsAlive)
        {
          Vector3 ppos = player.transform.position;
          Vector3 toPlayer = ppos - transform.position;
          float dist = toPlayer.sqrMagnitude;
          if(dist < magnetDistanceSqr)
          {
            offset += toPlayer.normalized * MagnetSpeed * 0.2f * (1.0f - (dist / magnetDistanceSqr)) * tscale;
          }
        }

        // The position is rebuilt from the current ship position every update.
        pos = player.ShipPosition + offset;

        rigidbody.MovePosition(pos);

      }


      if(!isInGameSpawned)
      {
        // Ship-relative items use the general off-screen check, while in-game items are released
        // only by the bottom-edge check.
        if(GameUtil.IsOutOfScreenDestroyable(mainCamera, transform.position))
        {
          PooledObjectManager.ReleaseManagedObject(gameObject);
        }
      }
      else
      {
        if(GameUtil.IsOutOfBottomScreenDestroyable(mainCamera, transform.position))
        {
          PooledObjectManager.ReleaseManagedObject(gameObject);
        }
      }
    }


  }
}
