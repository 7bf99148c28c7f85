/*
 * Holds two enemy behaviours. CarrierWarpIn plays a warp-in animation when activated and, if
 * WarpOut is set, counts WarpOutDelay down with scaled time and then plays a warp-out animation.
 * It switches its meshes to an alpha shader for warp-out and back to the diffuse shader after an
 * animation ends. XFighter mounts a copy of Weapon at each attachment point and, once activated,
 * holds its offset to the player ship. Each call to MoveToNextHelper eases that offset and its
 * rotation toward the next level helper, and the fighter returns to the pool after the move to the
 * last helper ends.
 */
using System.Collections.Generic;
using UnityEngine;
using aldetor.util;

namespace aldetor
{

    public class CarrierWarpIn : MonoBehaviour, IActivatable
    {
        private Animation animationComp;

        private bool waitForEnd;
        private bool active;

        public bool WarpOut;
        public float WarpOutDelay;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // The warp-out countdown runs only between Activate and the start of warp-out.
            if (active)
            {
                if (WarpOut)
                {
                    WarpOutDelay -= Time.deltaTime * TimeManager.TimeScale;
                }
            }

            // After whichever animation was started has ended, every mesh gets the opaque diffuse
            // enemy shader.
            if (waitForEnd)
            {
                if (!animationComp.isPlaying)
                {
                    waitForEnd = false;
                    var shader = Shader.Find("aldetor/EnemyShader_Diffuse");
                    var rends = GetComponentsInChildren<MeshRenderer>();
                    for (int i = 0; i < rends.Length; ++i)
                    {
                        // Assigning through material creates a copy for each renderer, so other
                        // objects sharing the asset keep their shader.
                        rends[i].material.shader = shader;
                    }
                }
            }

            // Warp-out clears active and resets the delay to 1, so the countdown stops and this
            // branch doesn't fire again until Activate restarts it.
            if (WarpOut && WarpOutDelay < 0)
            {
                active = false;
                WarpOutDelay = 1.0f;
                Shader shader = Shader.Find("aldetor/EnemyShader_Diffuse_Alpha");
                var rends = GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < rends.Length; ++i)
                {
                    rends[i].material.shader = shader;
                }
                animationComp = GetComponent<Animation>();
                animationComp.Play("CarrierWarpOut");
                waitForEnd = true;

            }
        }

        public void Activate()
        {
            active = true;
            // The component is fetched here as well as in Update because Update reads it when
            // waitForEnd is set.
            animationComp = GetComponent<Animation>();
            animationComp.Play("CarrierWarpIn");
            waitForEnd = true;
        }
    }

    public class XFighter : MonoBehaviour, IAcceptsHelperObjects, IPrefetchable
    {
        //----------
        // External Params
        //----------
        public float Speed;
        /// <summary>
        /// When true, activation waits for the SplineMover on this object to finish its path.
        /// </summary>
        public bool ActivateAfterPathMovement = true;
        public GameObject Weapon;
        //----------
        // External Serialized Params
        //----------
        public string WeaponAttachments;
        //----------
        // Internal Members
        //----------
        private bool activated;
        private PlayerShip player;
        private Vector3 offsetToPlayer = Vector3.zero;
        private List<LevelHelper> levelHelpers;
        private int helperIdx;
        private Vector3Easing positionTween;
        private Vector3Easing rotationTween;
        //-----
        // CARRIER
        //----
        private bool exploded;

        /// <summary>
        /// Mounts one copy of Weapon at each helper object found through WeaponAttachments. This
        /// runs only in Awake, so a pooled fighter keeps its weapons across reuse.
        /// </summary>
        private void Awake()
        {
            var attachementPts = GameUtil.GetHelperObjects(gameObject,WeaponAttachments);
            for (int i = 0; i < attachementPts.Count; i++)
			{
				var attachment = (GameObject)Object.Instantiate(Weapon,Vector3.zero,Quaternion.identity);
                // With worldPositionStays set to false, the weapon sits at the attachment's local
                // origin.
                attachment.transform.SetParent(attachementPts[i],false);
			}
            
        }


        //----------
        // Initialization
        //----------
        void OnEnable()
        {

            if (ActivateAfterPathMovement)
            {
                var mover = GetComponent<SplineMover>();
                mover.MovementDone += ActivateBehaviour;
            }
            else
            {
                // Without path movement, the current offset to the player is captured right away.
                ActivateBehaviour(gameObject);
            }

            // CARRIER
            exploded = false;
            var destr = GetComponent<Destructible>();
            // OnDisable removes these same handlers, so a pooled fighter that is enabled again has
            // exactly one handler on each event.
            destr.OnExplosion += OnExplosion;
        }

        void OnExplosion(GameObject _gameObject)
        {
            exploded = true;

            // Disables the weapons on this object and its children once it explodes.
            GameUtil.SetWeaponStateRecursive(gameObject, false, true);
        }

        void OnDisable()
        {
            activated = false;
            var destr = GetComponent<Destructible>();
            destr.OnExplosion -= OnExplosion;
            if (ActivateAfterPathMovement)
            {
                GetComponent<SplineMover>().MovementDone -= ActivateBehaviour;
            }
        }

        void ActivateBehaviour(GameObject _obj)
        {
            player = LevelManager.Instance.Player;
            // The captured offset is what Update keeps relative to the ship, so the fighter
            // travels along with the player.
            offsetToPlayer = transform.position - player.ShipPosition;
            activated = true;

        }

        //----------
        // Waypoint Movement Control
        //----------
        public void MoveToNextHelper()
        {
            // Move time is distance divided by Speed. For example, going from offset (0,0,10) to
            // helper (0,0,4) at Speed 3 takes 2 seconds. SetHelperObjects must have provided a
            // non-empty list first.
            var timeToMove = (offsetToPlayer - levelHelpers[helperIdx].Position).magnitude / Speed;

            positionTween = new Vector3Easing(
                offsetToPlayer,
                levelHelpers[helperIdx].Position,
                timeToMove,
                EasingEquations.BackEaseInOut);

            // eulerAngles gives 0 to 360, so pitches above 180 are shifted to negative, for
            // example 350 becomes -10, so easing toward a small angle doesn't spin almost a full
            // turn.
            Vector3 rot = transform.rotation.eulerAngles;
            if (rot.x < -180) rot.x += 360;
            if (rot.x > 180) rot.x -= 360;


            rotationTween = new Vector3Easing(
                rot,
                levelHelpers[helperIdx].Rotation,
                timeToMove,
                EasingEquations.BackEaseInOut);

            // Wraps to 0 after the last helper. Update treats 0 at the end of a tween as the
            // signal to release the fighter.
            helperIdx++;
            if (helperIdx >= levelHelpers.Count)
            {
                helperIdx = 0;
            }
        }

        //----------
        // Communication Events
        //----------
        void Update()
        {

            // Tweens advance with scaled time even before activation, but they only move the
            // fighter once it is activated.
            var deltaTime = Time.deltaTime * TimeManager.TimeScale;
            if (positionTween != null)
            {
                positionTween.Increase(deltaTime);
            }

            if (rotationTween != null)
            {
                rotationTween.Increase(deltaTime);
            }

            if (activated)
            {
                if (positionTween != null && rotationTween != null)
                {
                    // The offset is eased, not the world position, so the move stays relative to a
                    // moving player.
                    offsetToPlayer = positionTween.Current;

                    transform.position = player.ShipPosition + offsetToPlayer;
                    transform.rotation = Quaternion.Euler(rotationTween.Current);

                    if (positionTween.EndReached)
                    {
                        positionTween = null;
                        rotationTween = null;
                        // With three helpers, the calls target helpers 0, 1 and 2 and the index
                        // wraps to 0. When that third move ends, the fighter goes back to the
                        // pool.
                        if (helperIdx == 0)
                        {
                            PooledObjectManager.ReleaseManagedObject(gameObject);
                        }
                    }
                }
                else
                {
                    // With no move in progress, the fighter holds its last offset to the ship.
                    transform.position = player.ShipPosition + offsetToPlayer;
                }
            }
        }

        public List<PrefetchInfo> GetPrefetchObjects()
        {
            // Prefetching is delegated to the weapon. If the weapon has no IPrefetchable
            // component, an empty list is returned.
            IPrefetchable prefetchObj = Weapon.GetComponent<IPrefetchable>();
            if (prefetchObj != null)
            {
                return prefetchObj.GetPrefetchObjects();
            }
            return new  List<PrefetchInfo>();
        }

        public void SetHelperObjects(List<LevelHelper> _helpers)
        {
            levelHelpers = _helpers;
            // Resetting the index makes the next MoveToNextHelper start from the first helper.
            helperIdx = 0;
        }
    }
}
