/*
 * Tracks the single object spawned for one state-machine run. SetGameObject attaches the object,
 * subscribes to its explosion and destruction events and registers its Destructible with
 * EnemyManager. The object leaves through one of three paths: the destruction callback,
 * CleanupObject in Disable mode, or checkObjectLifecycle once it has been on screen and then
 * leaves it. Each path unsubscribes, removes the enemy and returns the object to the pool, while
 * the ObjectExploded and ObjectDestrcuted events tell the owning run what happened. transformPoint
 * turns local offsets into world positions, following the player ship when the context is
 * relative.
 */
using UnityEngine;
using System;

namespace aldetor
{
    public class CommandContext
    {
        private GameObject contextObject;
        private IExplodable explodableObj;
        private Destructible destructibleObj;
        private Transform transform;
        /// <summary>
        /// Offset of the command's transform from its parent CommandGroup, taken at construction.
        /// It stays zero when there is no parent group and is used only by transformPoint in
        /// relative mode.
        /// </summary>
        private Vector3 offsetToParent;
        private bool objectActive = false;
        private bool ignoresRelativeMovement = false;
        /// <summary>
        /// Number of collectables spawned at the object's position when it explodes.
        /// </summary>
        private int assignedStars = 0;
        private CommandContextDestroyMode destroyMode;
        private bool isRelative = false;
        /// <summary>
        /// Set once the object has entered the visibility rectangle. Out-of-screen release only
        /// happens after that, so an object spawned off screen is not released before it appears.
        /// </summary>
        private bool objectWasVisible = false;
        private bool dropWeaponPowerup = false;
        private EnemyBalancing enemyBalancing;
        private DeathContext deathContext;
        Camera mainCamera;

        public CommandContext(Transform _transform, int _stars, EnemyBalancing _enemyBalancing, Camera _mainCamera)
        {
            transform = _transform;
            assignedStars = _stars;
            enemyBalancing = _enemyBalancing;
            var parentGroup = _transform.GetComponentInParent<CommandGroup>();
            if (parentGroup)
            {
                offsetToParent = _transform.position - parentGroup.transform.position;
            }
            this.mainCamera = _mainCamera;
        }

        public event Action ObjectExploded;
        public event Action ObjectDestrcuted;

        public DeathContext DeathContext
        {
            get { return deathContext; }
        }

        public void SetDeathContext(DeathContext _context)
        {
            this.deathContext = _context;
        }

        public bool IsRelative { get { return isRelative; } }

        /// <summary>
        /// Works in either order with SetGameObject: the flag is kept so SetGameObject attaches the
        /// indicator later, and if an object is already attached the indicator is added now.
        /// </summary>
        public void SetWeaponPowerup()
        {
            dropWeaponPowerup = true;
            if (contextObject != null)
            {
                var enemy = contextObject.GetComponent<Enemy>();
                if (enemy)
                {
                    InGameOverlaysController.Instance.AttachPowerupIndicatorToEnemy(enemy);
                }
            }
        }

        public bool IgnoresRelativeMovement { get { return ignoresRelativeMovement; } }

        public bool IsObjectActive { get { return objectActive; } }

        public CommandContextDestroyMode DestroyMode
        {
            get { return destroyMode; }
        }

        public EnemyBalancing BalancingOverrides
        {
            get { return enemyBalancing; }
        }

        /// <summary>
        /// Called every frame by the owning run and acts only for active OutOfScreen contexts whose
        /// Destructible is not yet destructed. It unsubscribes before releasing the object and
        /// raises ObjectDestrcuted itself, which CleanupObject does not.
        /// </summary>
        public void checkObjectLifecycle()
        {
            if (objectActive && destroyMode == CommandContextDestroyMode.OutOfScreen)
            {
                if (contextObject && destructibleObj && !destructibleObj.IsDestructed)
                {
                    if (!objectWasVisible && GameUtil.IsInVisiblilityRectangle(mainCamera, contextObject.transform.position))
                    {
                        objectWasVisible = true;
                    }
                    if (objectWasVisible && GameUtil.IsOutOfScreenDestroyable(mainCamera, contextObject.transform.position))
                    {
                        if (explodableObj != null)
                        {
                            explodableObj.OnDestruction -= OnGameObjectDestruction;
                            explodableObj.OnExplosion -= OnGameObjectExplosion;
                        }
                        if (destructibleObj)
                        {
                            EnemyManager.Instance.RemoveEnemy(destructibleObj);
                        }
                        PooledObjectManager.ReleaseManagedObject(contextObject);
                        objectActive = false;
                        if (ObjectDestrcuted != null) ObjectDestrcuted();
                    }
                }
            }
        }
        /// <summary>
        /// Stores the flags and subscribes to the new object, so the powerup flag set earlier is
        /// applied here. Each exit path unsubscribes again, which keeps a pooled object from
        /// calling back into an old context.
        /// </summary>
        public void SetGameObject(GameObject _gameObject, bool _ignoresRelativeMovement, CommandContextDestroyMode _destroyMode, bool _isRelative)
        {
            ignoresRelativeMovement = _ignoresRelativeMovement;
            destroyMode = _destroyMode;
            objectActive = true;
            isRelative = _isRelative;
            contextObject = _gameObject;
            explodableObj = contextObject.GetComponent<IExplodable>();
            if (explodableObj != null)
            {
                explodableObj.OnDestruction += OnGameObjectDestruction;
                explodableObj.OnExplosion += OnGameObjectExplosion;
            }
            destructibleObj = contextObject.GetComponent<Destructible>();
            if (destructibleObj)
            {
                EnemyManager.Instance.AddEnemy(destructibleObj);
            }
            if (dropWeaponPowerup)
            {
                var enemy = contextObject.GetComponent<Enemy>();
                if (enemy)
                {
                    InGameOverlaysController.Instance.AttachPowerupIndicatorToEnemy(enemy);
                }
            }
        }

        /// <summary>
        /// Spawns assignedStars collectables, plus a powerup if flagged, at the explosion point,
        /// then removes only the explosion handler. The destruction handler stays subscribed, so a
        /// later destruction event still runs the cleanup.
        /// </summary>
        private void OnGameObjectExplosion(GameObject _gameObject)
        {
            LevelManager.Instance.SpawnCollectables(_gameObject.transform.position, assignedStars);
            if (dropWeaponPowerup)
            {
                LevelManager.Instance.SpawnPowerup(_gameObject.transform.position);
            }
            explodableObj.OnExplosion -= OnGameObjectExplosion;
            if (ObjectExploded != null) ObjectExploded();
        }

        /// <summary>
        /// Without _force it only acts on an active Disable-mode context. The destruction callback
        /// passes true to skip both checks. It raises no event itself.
        /// </summary>
        public void CleanupObject(bool _force = false)
        {

            if (_force || (objectActive && destroyMode == CommandContextDestroyMode.Disable))
            {
                if (explodableObj != null)
                {
                    explodableObj.OnDestruction -= OnGameObjectDestruction;
                    explodableObj.OnExplosion -= OnGameObjectExplosion;
                }
                if (destructibleObj)
                {
                    EnemyManager.Instance.RemoveEnemy(destructibleObj);
                }
                PooledObjectManager.ReleaseManagedObject(contextObject);
                objectActive = false;
            }
        }

        /// <summary>
        /// Removes the destruction handler before the forced cleanup removes it again; removing a
        /// handler that is already gone does nothing in C#.
        /// </summary>
        private void OnGameObjectDestruction(GameObject _gameObject)
        {
            explodableObj.OnDestruction -= OnGameObjectDestruction;
            CleanupObject(true);
            if (ObjectDestrcuted != null) ObjectDestrcuted();
        }

        public GameObject GetGameObject()
        {
            // Unity's overloaded bool check treats a destroyed object as false, so a destroyed
            // object is returned as a real null.
            if (contextObject) return contextObject;
            return null;
        }
        public Transform GetTransform()
        {
            return transform;
        }
        /// <summary>
        /// Rotates _v by the command transform's rotation, then adds either the transform position
        /// or, when relative, offsetToParent plus the player ship position. For example, with
        /// identity rotation, offset (0,5,0), ship at (10,0,0) and _v (1,0,0), the result is
        /// (11,5,0).
        /// </summary>
        public Vector3 transformPoint(Vector3 _v)
        {
            if (IsRelative)
            {
                return transform.rotation * _v + offsetToParent + LevelManager.Instance.Player.ShipPosition;
            }
            else
            {
                return transform.rotation * _v + transform.position;
            }
        }
        public Quaternion transformQuaternion(Quaternion _q)
        {
            return transform.rotation * _q;
        }
    }
}
