/*
 * Tracks a level's live enemies by Unity instance ID and answers targeting queries against them.
 * AddEnemy and RemoveEnemy register enemies and keep LevelManager's HUD markers in step. Reset
 * empties the registry and caches Camera.main, and every camera-based query reads that cached
 * camera, so Reset must run after the scene's camera exists and before those queries. The
 * nearest-enemy queries share one linear scan: they skip destructed or weapon-locked enemies,
 * apply their own filters, keep the smallest squared distance, and return null when nothing
 * qualifies. The two radius queries instead ask the physics engine for colliders on named layers.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    /// <summary>
    /// A single instance is created on first access to Instance. It is a plain object rather than a
    /// component, so it outlives scene loads and has to be Reset for each level.
    /// </summary>
    public class EnemyManager
    {
        private static EnemyManager instance;

        public static EnemyManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EnemyManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Keyed by GetInstanceID, so one component maps to exactly one entry.
        /// </summary>
        private Dictionary<int, Destructible> enemies = new Dictionary<int, Destructible>();

        private Camera mainCamera;

        public void Reset()
        {
            enemies.Clear();
            mainCamera = Camera.main;
        }

        public void SetEnemyHighlight(bool _on)
        {
            foreach (KeyValuePair<int, Destructible> entry in enemies)
            {
                // Registered enemies without an Enemy component are skipped.
                var e = entry.Value.gameObject.GetComponent<Enemy>();

                if (e)
                {
                    e.SetHighlightMode(_on);
                }
            }
        }

        public void AddEnemy(Destructible _enemy)
        {
            // Dictionary.Add throws if the same component is registered twice, so each enemy must
            // be added only once per registration.
            enemies.Add(_enemy.GetInstanceID(), _enemy);

            LevelManager.Instance.addHudElemForEnemy(_enemy.gameObject);
        }

        public void RemoveEnemy(Destructible _enemy)
        {
            // Unknown or already removed enemies are ignored, so the HUD element is removed at
            // most once per registration.
            if (enemies.ContainsKey(_enemy.GetInstanceID()))
            {
                enemies.Remove(_enemy.GetInstanceID());

                LevelManager.Instance.removeHudElemForEnemy(_enemy.gameObject);
            }
        }

        /// <summary>
        /// Finds the nearest enemy that is at least _minDistance away, on the positive side of
        /// _plane, and inside the cached camera's visibility rectangle. Distances are compared
        /// squared: with _minDistance 2 the threshold is 4, so an enemy at squared distance 3 is
        /// skipped and one at exactly 4 still counts.
        /// </summary>
        public GameObject GetNearestEnemyWithMinDistance(Vector3 _pos, float _minDistance, Plane _plane)
        {
            float minDistSqr = _minDistance * _minDistance;
            float shortestDist = 0f;
            GameObject result = null;

            foreach (Destructible enemy in enemies.Values)
            {
                if (!enemy.IsDestructed && !enemy.GetComponent<Destructible>().WeaponLocked && _plane.GetSide(enemy.transform.position)
                    && GameUtil.IsInVisiblilityRectangle(mainCamera, enemy.transform.position))
                {
                    float dist = (enemy.transform.position - _pos).sqrMagnitude;

                    if (dist >= minDistSqr)
                    {
                        // The first qualifying enemy seeds result, so the starting value 0 of
                        // shortestDist is never used in a comparison.
                        if (result == null || dist < shortestDist)
                        {
                            result = enemy.gameObject;
                            shortestDist = dist;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same filter without the plane, but with an inclusive band between min and max.
        /// The defaults square to 0 and positive infinity, so every visible enemy qualifies.
        /// Squaring also makes a negative bound behave like its absolute value.
        /// </summary>
        public GameObject GetNearestEnemy(Vector3 _pos, float _minDistance = 0f , float _maxDistance = float.PositiveInfinity)
        {
            float minDistSqr = _minDistance * _minDistance;
            float maxDistSqr = _maxDistance * _maxDistance;
            float shortestDist = 0f;
            GameObject result = null;

            foreach (Destructible enemy in enemies.Values)
            {
                if (!enemy.IsDestructed && !enemy.GetComponent<Destructible>().WeaponLocked
                     && GameUtil.IsInVisiblilityRectangle(mainCamera, enemy.transform.position))
                {
                    float dist = (enemy.transform.position - _pos).sqrMagnitude;

                    if (dist >= minDistSqr && dist <= maxDistSqr)
                    {
                        if (result == null || dist < shortestDist)
                        {
                            result = enemy.gameObject;
                            shortestDist = dist;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike the overload above, _distance is an exclusive upper bound: with _distance 3, an
        /// enemy at squared distance exactly 9 is rejected.
        /// </summary>
        public GameObject GetNearestEnemy(Vector3 _pos, float _distance, Plane _plane)
        {
            float distSqr = _distance * _distance;
            float shortestDist = 0f;
            GameObject result = null;

            foreach (Destructible enemy in enemies.Values)
            {
                if (!enemy.IsDestructed && !enemy.GetComponent<Destructible>().WeaponLocked
                    && _plane.GetSide(enemy.transform.position) && GameUtil.IsInVisiblilityRectangle(mainCamera, enemy.transform.position))
                {
                    float dist = (enemy.transform.position - _pos).sqrMagnitude;

                    if (dist < distSqr)
                    {
                        if (result == null || dist < shortestDist)
                        {
                            result = enemy.gameObject;
                            shortestDist = dist;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Works in screen pixels: _pos is a screen point, and each enemy is projected with
        /// WorldToScreenPoint and reduced to Vector2, which drops depth. There is no
        /// visibility-rectangle check here, and _distance is a pixel radius.
        /// </summary>
        public GameObject GetSelectableEnemy(Vector2 _pos, float _distance)
        {
            float distSqr = _distance * _distance;
            float shortestDist = 0f;
            GameObject result = null;

            foreach (Destructible enemy in enemies.Values)
            {
                if (!enemy.IsDestructed && !enemy.GetComponent<Destructible>().WeaponLocked)
                {
                    Vector2 enemyPos = mainCamera.WorldToScreenPoint(enemy.transform.position);
                    float dist = (enemyPos - _pos).sqrMagnitude;

                    if (dist < distSqr)
                    {
                        if (result == null || dist < shortestDist)
                        {
                            result = enemy.gameObject;
                            shortestDist = dist;
                        }
                    }
                }
            }

            return result;
        }

        public List<GameObject> GetEnemiesWithinDistance(Vector3 _pos, float _distance)
        {
            List<GameObject> result = new List<GameObject>();
            // The layer mask is 1 shifted by the layer index. QueryTriggerInteraction.Collide
            // makes trigger colliders count too.
            Collider[] cols = Physics.OverlapSphere(_pos, _distance, 1 << LayerMask.NameToLayer("Enemy"), QueryTriggerInteraction.Collide);
            for (int i = 0; i < cols.Length; i++)
            {
                var enemyGo = cols[i].gameObject;
                var enemy = enemyGo.GetComponent<Destructible>();
                if (!enemy)
                {
                    // A collider on a child object finds its Destructible on a parent. The
                    // collider's own object is still what gets added, so an enemy with several
                    // colliders in range appears once per collider.
                    enemy = enemyGo.GetComponentInParent<Destructible>();
                }

                if (enemy && !enemy.IsDestructed)
                {
                    result.Add(enemyGo);
                }
            }

            return result;
        }

        public List<GameObject> GetEnemyProjectilesWithinDistance(Vector3 _pos, float _distance)
        {
            List<GameObject> result = new List<GameObject>();
            // Only colliders whose own object carries a Projectile are returned; this query does
            // no parent lookup.
            Collider[] cols = Physics.OverlapSphere(_pos, _distance, 1 << LayerMask.NameToLayer("EnemyProjectile"), QueryTriggerInteraction.Collide);
            for (int i = 0; i < cols.Length; i++)
            {
                var projGo = cols[i].gameObject;
                var proj = projGo.GetComponent<Projectile>();

                if (proj)
                {
                    result.Add(projGo);
                }
            }

            return result;
        }

        /// <summary>
        /// Box selection in viewport coordinates, where 0 to 1 spans the screen, with inclusive
        /// bounds. _min must not exceed _max on either axis, or nothing matches.
        /// </summary>
        public GameObject[] GetSelectableEnemies(Vector2 _min, Vector2 _max)
        {
            List<GameObject> result = new List<GameObject>();

            foreach (Destructible enemy in enemies.Values)
            {
                if (!enemy.IsDestructed && !enemy.GetComponent<Destructible>().WeaponLocked)
                {
                    Vector2 enemyPos = mainCamera.WorldToViewportPoint(enemy.transform.position);

                    if (_min.x <= enemyPos.x && enemyPos.x <= _max.x && _min.y <= enemyPos.y && enemyPos.y <= _max.y)
                    {
                        result.Add(enemy.gameObject);
                    }
                }
            }

            return result.ToArray();
        }

        public GameObject GetNearestSelectableEnemy(Vector3 _pos, Vector2 _min, Vector2 _max)
        {
            float shortestDist = 0f;
            GameObject result = null;

            foreach (Destructible enemy in enemies.Values)
            {
                if (!enemy.IsDestructed && !enemy.GetComponent<Destructible>().WeaponLocked)
                {
                    float dist = (enemy.transform.position - _pos).sqrMagnitude;

                    // The viewport projection is computed only for enemies closer than the current
                    // best, and an enemy outside the rectangle leaves the best unchanged. The
                    // result is therefore the nearest in-rectangle enemy by world distance from
                    // _pos.
                    if (result == null || dist < shortestDist)
                    {
                        Vector2 enemyPos = mainCamera.WorldToViewportPoint(enemy.transform.position);

                        if (_min.x <= enemyPos.x && enemyPos.x <= _max.x && _min.y <= enemyPos.y && enemyPos.y <= _max.y)
                        {
                            result = enemy.gameObject;
                            shortestDist = dist;
                        }
                    }
                }
            }

            return result;
        }
    }
}
