using UnityEngine;

namespace aldetor
{
    public class LevelConfiguration : MonoBehaviour
    {
        /// <summary>
        /// Base level of enemies in this level. This value is added to enemy level adding by difficulty etc.pp.
        /// </summary>
        public int EnemyBaseLevel;

        // Use this for initialization
        void Start()
        {
            // Pushes this level's base enemy level once at start; a LevelManager must exist in the
            // scene.
            FindObjectOfType<LevelManager>().SetEnemyBaseLevel(EnemyBaseLevel);
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
