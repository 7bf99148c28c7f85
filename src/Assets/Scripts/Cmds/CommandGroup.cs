/*
 * Runs the CommandStateMachine children below this object as one wave. Activate resets the
 * counters, subscribes to each child and starts it. Each child's completion subtracts its
 * RepeatCount from the active count, and when that reaches zero CommandGroupCompleted reports the
 * countable enemy total and the player kills, and a successor group may be started. EnemyCount,
 * BeaconCount and CollectableStarDistribution are summed over the children on every read, and
 * AssignCollectableStars splits a star budget among the children by their distribution weights.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor.balancing;

namespace aldetor
{
    public class CommandGroup : MonoBehaviour, IActivatable, IPrefetchable
    {
        public CommandGroupStartBehaviour StartBehaviour;
        public bool ActivateOnStart;
        public CommandGroup NextCommandGroup;
        public ComboGroup Combo;
        public MissionCategory Category;

        /// <summary>
        /// Sum of RepeatCount over the children that have not completed yet; reaching zero marks
        /// the group complete.
        /// </summary>
        private int activeCommands;
        private int killedEnemies;

        private int commandCount;
        private int playerDestroyedObjects;
        private int nonPlayerDestroyedObjects;
        /// <summary>
        /// Enemy total over the wave-countable children, passed to CommandGroupCompleted as the
        /// total enemies.
        /// </summary>
        private int destroyableObjectCount;
        private int carryAmountDestroyedObjects;
        private int carryAmountObjectCount;


        public delegate void CoomandGroupCompletedDelegate(CommandGroup _obj, int _totalEnemies, int _killedEnemies);

        public event CoomandGroupCompletedDelegate CommandGroupCompleted;

        public int BeaconCount
        {
            get
            {
                int v = 0;
                var cmds = GetComponentsInChildren<CommandStateMachine>();
                for (int i = 0; i < cmds.Length; i++)
                {
                    v += cmds[i].BeaconCount;
                }
                return v;
            }
        }

        public float CollectableStarDistribution
        {
            get
            {
                float v = 0;
                var cmds = GetComponentsInChildren<CommandStateMachine>();
                for (int i = 0; i < cmds.Length; i++)
                {
                    v += cmds[i].CollectableStarDistribution;
                }
                return v;
            }
        }

        public int EnemyCount
        {
            get
            {
                int e = 0;
                var cmds = GetComponentsInChildren<CommandStateMachine>();
                for (int i = 0; i < cmds.Length; i++)
                {
                    e += cmds[i].EnemyCount;
                }

                return e;
            }
        }

        /// <summary>
        /// Scales each child's weight by _stars divided by the total weight and hands out the floor
        /// of the running surplus, so fractions carry forward and the last child takes whatever
        /// remains. For example, 3 stars over weights 1, 1, 2 give a factor of 0.75 and running
        /// sums 0.75, 1.5, 3, so the children get 0, 1 and 2. When the total weight is 0, every
        /// child gets 0.
        /// </summary>
        public void AssignCollectableStars(int _stars)
        {
            float collectableStarFactor = 0;

            if (CollectableStarDistribution > 0)
            {
                collectableStarFactor = _stars / CollectableStarDistribution;
            }
            var cmds = GetComponentsInChildren<CommandStateMachine>();
            float accumulatedStars = 0;
            float assignedStars = 0;
            for (int i = 0; i < cmds.Length; i++)
            {
                accumulatedStars += (cmds[i].CollectableStarDistribution * collectableStarFactor);
                int stars = Mathf.FloorToInt(accumulatedStars - assignedStars);

                if (stars >= 1 || i == cmds.Length - 1)
                {
                    cmds[i].AssignCollectableStars(stars);
                    assignedStars += stars;
                }
                else
                {
                    cmds[i].AssignCollectableStars(0);
                }
            }
        }

        /// <summary>
        /// Groups that start on player death or victory are not self-activated here. Invoke delays
        /// Activate by 0.01 s, until after the first frame's Start calls, including the children's
        /// EnemyBalancing lookup.
        /// </summary>
        void Start()
        {
            if (this.ActivateOnStart && this.StartBehaviour != CommandGroupStartBehaviour.PlayerDeath && StartBehaviour != CommandGroupStartBehaviour.PlayerWon)
            {
                Invoke("Activate", 0.01f);
            }
        }
        void Update()
        {
        }

        public void SetCarryAmount(int _destroyedObject, int _objectCount)
        {
            carryAmountDestroyedObjects = _destroyedObject;
            carryAmountObjectCount = _objectCount;
        }

        /// <summary>
        /// Resets every counter, including the carry amounts from SetCarryAmount. Each child is
        /// subscribed to before it is activated, because a child can complete inside its own
        /// Activate call.
        /// </summary>
        public void Activate()
        {
            activeCommands = 0;
            killedEnemies = 0;
            commandCount = 0;
            playerDestroyedObjects = 0;
            nonPlayerDestroyedObjects = 0;
            destroyableObjectCount = 0;
            carryAmountDestroyedObjects = 0;
            carryAmountObjectCount = 0;

            var cmds = GetComponentsInChildren<CommandStateMachine>();
            commandCount = 0;
            for (int i = 0; i < cmds.Length; i++)
            {
                commandCount += cmds[i].RepeatCount;
                activeCommands += cmds[i].RepeatCount;
                cmds[i].CommandCompleted += OnCommandCompleted;
                cmds[i].ObjectExploded += onObjectExploded;
                cmds[i].Activate();
                if (cmds[i].IsWaveCountable)
                {
                    destroyableObjectCount += cmds[i].EnemyCount;
                }
            }
        }

        /// <summary>
        /// Raised once per child, after all of its runs have reported an explosion or finish; every
        /// run not destroyed by the player counts as destroyed by others.
        /// </summary>
        private void onObjectExploded(CommandStateMachine _commandStateMachine)
        {
            playerDestroyedObjects += _commandStateMachine.DestroyedByPlayerCount;
            nonPlayerDestroyedObjects += _commandStateMachine.RepeatCount - _commandStateMachine.DestroyedByPlayerCount;
        }

        void ShowSuccessMessage()
        {
        }

        /// <summary>
        /// Unsubscribes only the completed child and adds its player kills. When activeCommands
        /// reaches zero, the event fires and activating the successor is deferred with Invoke.
        /// </summary>
        private void OnCommandCompleted(CommandStateMachine _cmd)
        {
            CommandStateMachine[] cmds = GetComponentsInChildren<CommandStateMachine>();
            for (int i = 0; i < cmds.Length; i++)
            {
                if (cmds[i] == _cmd)
                {
                    cmds[i].CommandCompleted -= OnCommandCompleted;
                    cmds[i].ObjectExploded -= onObjectExploded;
                }
            }
            activeCommands -= _cmd.RepeatCount;
            killedEnemies += _cmd.DestroyedByPlayerCount;
            if (activeCommands == 0)
            {
                if (CommandGroupCompleted != null)
                {
                    CommandGroupCompleted(this, destroyableObjectCount, killedEnemies);
                }
                PointsManager points = PointsManager.Instance;
                Invoke("ActivateNExtCommandGroup", 0.01f);
            }
        }

        /// <summary>
        /// Chains only from LevelEnd groups. A successor that starts on Position is refused with an
        /// error, and a missing successor only logs a warning.
        /// </summary>
        private void ActivateNExtCommandGroup()
        {
            if (StartBehaviour == CommandGroupStartBehaviour.LevelEnd)
            {
                if (NextCommandGroup != null)
                {
                    if (NextCommandGroup.StartBehaviour == CommandGroupStartBehaviour.Position)
                    {
                        Debug.LogError("Cannot start CommandGroup as Successor if Group is defined to start on Position!", this.gameObject);
                        return;
                    }
                    NextCommandGroup.Activate();
                }
                else
                {
                    Debug.LogWarning("Commandgroup is not level end and has no next xommandGroup!", this.gameObject);
                }
            }
        }

        /// <summary>
        /// Merges the children's prefetch lists per prefab, multiplying each count by the child's
        /// RepeatCount. For example, two children that spawn prefab A once each, with RepeatCount 3
        /// and 2, give one entry for A with Count 5.
        /// </summary>
        public List<PrefetchInfo> GetPrefetchObjects()
        {
            CommandStateMachine[] cmds = GetComponentsInChildren<CommandStateMachine>();
            Dictionary<UniqueId, int> lookup = new Dictionary<UniqueId, int>();
            for (int i = 0; i < cmds.Length; i++)
            {
                var o = cmds[i].GetPrefetchObjects();
                for (int j = 0; j < o.Count; j++)
                {
                    var info = o[j];
                    if (!lookup.ContainsKey(info.Prefab))
                    {
                        lookup.Add(info.Prefab, 0);
                    }
                    lookup[info.Prefab] += info.Count * cmds[i].RepeatCount;
                }
            }
            var p = new List<PrefetchInfo>(lookup.Count);
            foreach (var entry in lookup)
            {
                p.Add(new PrefetchInfo() { Prefab = entry.Key, Count = entry.Value });
            }
            return p;
        }
    }
}
