/*
 * Runs a serialized command list as sequential states, once per repeat.
 * CommandStateMachine.Activate builds one MiniStateMachine per RepeatCount, each with cloned
 * commands, a leading WaitCmd that staggers it by index times Delay, its share of the stars and a
 * DeathContext, and Update ticks all of them every frame. A MiniStateMachine moves to the next
 * command when the current one raises Finish and reports explosions and completion upward, where
 * counters decide when the whole machine has exploded or completed. Commands are stored through
 * Unity serialization as SerializableCommand records and rebuilt by their type tags after
 * deserialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace aldetor
{
    /// <summary>
    /// One run through the command list with its own CommandContext. stateIdx is -1 while the run
    /// is not stepping; otherwise it is the index of the command that receives OnUpdate.
    /// </summary>
    public class MiniStateMachine
    {
        List<ICommand> commands;
        CommandContext context;
        int stateIdx = -1;
        bool activated;
        bool destroyedByPlayer;
        int stars;
        EnemyBalancing enemyBalancing;

        public event Action<MiniStateMachine> ObjectExploded;
        public event Action<MiniStateMachine> CommandCompleted;

        public MiniStateMachine(List<ICommand> _commands, int _stars, EnemyBalancing _enemyBalancing)
        {
            commands = _commands;
            stars = _stars;
            enemyBalancing = _enemyBalancing;
        }

        public bool DestroyedByPlayer
        {
            get { return destroyedByPlayer; }
        }

        /// <summary>
        /// Needs Activate first, because the context is created there; CommandStateMachine calls it
        /// right after Activate.
        /// </summary>
        public void SetWeaponPowerup(bool _dropsPowerup)
        {
            if (_dropsPowerup)
            {
                context.SetWeaponPowerup();
            }
        }

        /// <summary>
        /// Creates a fresh context, subscribes to it and enters the first command. Commands that
        /// finish inside OnEnterState advance the run immediately, so several states can be passed
        /// within this call.
        /// </summary>
        public void Activate(Transform _transform, DeathContext _deathContext, Camera _mainCamera)
        {
            context = new CommandContext(_transform, stars, enemyBalancing, _mainCamera);
            context.SetDeathContext(_deathContext);
            context.ObjectExploded += OnObjectExploded;
            context.ObjectDestrcuted += OnObjectDestrcuted;
            activated = true;
            destroyedByPlayer = false;
            triggerNextState();
        }

        private void OnObjectDestrcuted()
        {
            SignalCompletion();
        }

        /// <summary>
        /// An explosion marks the run as a player kill and stops stepping commands. Completion is
        /// signalled only later, when the context reports destruction.
        /// </summary>
        private void OnObjectExploded()
        {
            destroyedByPlayer = true;
            if (ObjectExploded != null) ObjectExploded(this);
            StopStateMachine();
        }

        /// <summary>
        /// Handles Finish from the current command: it unsubscribes and exits that command, then
        /// subscribes to the next, gives it the context and enters it. Subscribing before
        /// OnEnterState lets a command that finishes at once re-enter this method recursively.
        /// </summary>
        private void triggerNextState()
        {
            //first exit current state
            if (stateIdx >= 0)
            {
                commands[stateIdx].Finish -= triggerNextState;
                commands[stateIdx].OnExitState();
            }
            //advance statemachune...
            stateIdx += 1;
            //enter next state
            if (stateIdx < commands.Count)
            {
                commands[stateIdx].Finish += triggerNextState;
                commands[stateIdx].SetContext(context);
                commands[stateIdx].OnEnterState();
            }
            else
            {
                //Stop statemachine...
                StopStateMachine();
                // After the last command, a Disable-mode context cleans up its object and counts
                // as exploded, though not by the player, and as completed at once. Other modes
                // complete only when the context raises ObjectDestrcuted.
                if (context.DestroyMode == CommandContextDestroyMode.Disable)
                {
                    context.CleanupObject();
                    if (ObjectExploded != null) ObjectExploded(this);
                    SignalCompletion();
                }
            }

        }
        /// <summary>
        /// checkObjectLifecycle keeps running after the run stops, so an OutOfScreen object left by
        /// the last command can still be released.
        /// </summary>
        public void Update()
        {
            if (activated && stateIdx >= 0)
            {
                commands[stateIdx].OnUpdate();
            }
            context.checkObjectLifecycle();
        }
        /// <summary>
        /// Detaches triggerNextState from every command, not just the current one, so no later
        /// Finish can advance a stopped run.
        /// </summary>
        void StopStateMachine()
        {
            for (int i = 0; i < commands.Count; i++)
            {
                commands[i].Finish -= triggerNextState;
            }
            stateIdx = -1;
            activated = false;
        }
        /// <summary>
        /// Detaches from the context before raising CommandCompleted, so the same context cannot
        /// complete this run a second time.
        /// </summary>
        void SignalCompletion()
        {
            context.ObjectExploded -= OnObjectExploded;
            context.ObjectDestrcuted -= OnObjectDestrcuted;
            if (CommandCompleted != null) CommandCompleted(this);
        }
    }

    public class CommandStateMachine : MonoBehaviour, ISerializationCallbackReceiver, IActivatable, IPrefetchable
    {
        /// <summary>
        /// Template commands, rebuilt from serializedCommands after deserialization and written
        /// back before serialization. Activate clones them for each run.
        /// </summary>
        public List<ICommand> commands = new List<ICommand>();
        public List<SerializableCommand> serializedCommands = new List<SerializableCommand>();
        public bool Repeat;
        /// <summary>
        /// Number of runs when Repeat is set; RepeatCount is 1 otherwise.
        /// </summary>
        public int Count = 1;
        public float Delay;
        public int AdditionalStars = 0;
        public bool DropsWeaponPowerup = false;
        public int WeaponPowerupEnemy;
        public bool affectsWaveResult = true;

        public event Action<CommandStateMachine> CommandCompleted;
        public event Action<CommandStateMachine> ObjectExploded;

        private Camera mainCamera;

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            mainCamera = Camera.main;
        }

        /// <summary>
        /// Index of the run whose enemy drops the powerup. WeaponPowerupEnemy is read as 1-based
        /// when Repeat is set, the index is 0 without Repeat, and -1 matches no run when no powerup
        /// drops. For example, WeaponPowerupEnemy 3 selects run index 2.
        /// </summary>
        public int WeaponPowerupEnemyId
        {
            get
            {
                if (DropsWeaponPowerup)
                {
                    if (Repeat)
                    {
                        return WeaponPowerupEnemy - 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
                else
                {
                    return -1;
                }
            }
        }

        public int RepeatCount { get { return Repeat ? Count : 1; } }
        public int DestroyedByPlayerCount { get { return destroyedByPlayerCounter; } }

        public bool IsWaveCountable
        {
            get { return affectsWaveResult; }
        }

        /// <summary>
        /// Gives RepeatCount as soon as any InstantiateObjectCmd spawns a non-beacon and the
        /// machine affects the wave result, otherwise 0. BeaconCount does the same for beacons,
        /// without the wave check.
        /// </summary>
        public int EnemyCount
        {
            get
            {
                if (!affectsWaveResult) return 0;
                for (int i = 0; i < commands.Count; i++)
                {
                    if (commands[i] is InstantiateObjectCmd)
                    {
                        InstantiateObjectCmd cmd = commands[i] as InstantiateObjectCmd;
                        if (!cmd.IsBeacon)
                        {
                            return RepeatCount;
                        }
                    }
                }
                return 0;
            }
        }

        public int BeaconCount
        {
            get
            {
                for (int i = 0; i < commands.Count; i++)
                {
                    if (commands[i] is InstantiateObjectCmd)
                    {
                        InstantiateObjectCmd cmd = commands[i] as InstantiateObjectCmd;
                        if (cmd.IsBeacon)
                        {
                            return RepeatCount;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Prefab of the first InstantiateObjectCmd, beacon or not; null when the list has none.
        /// </summary>
        public UniqueId EnemyPrefab
        {
            get
            {
                for (int i = 0; i < commands.Count; i++)
                {
                    if (commands[i] is InstantiateObjectCmd)
                    {
                        InstantiateObjectCmd cmd = (InstantiateObjectCmd)commands[i];
                        return cmd.Prefab;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the first InstantiateObjectCmd whose prefab has an Enemy component and multiplies
        /// that enemy's weight by RepeatCount; for example, weight 0.5 with 4 repeats gives 2.
        /// </summary>
        public float CollectableStarDistribution
        {
            get
            {
                if (IsWaveCountable)
                {
                    for (int i = 0; i < commands.Count; i++)
                    {
                        if (commands[i] is InstantiateObjectCmd)
                        {
                            InstantiateObjectCmd cmd = commands[i] as InstantiateObjectCmd;
                            UniqueId prefab = cmd.Prefab;
                            Enemy e = prefab.gameObject.GetComponent<Enemy>();
                            if (e)
                            {
                                return e.CollectableStarDistribution * RepeatCount;
                            }
                        }
                    }
                }
                return 0;
            }
        }

        int assignableStars;

        /// <summary>
        /// Total stars for all runs, including AdditionalStars. Activate splits this value, so it
        /// has to be set before Activate.
        /// </summary>
        public void AssignCollectableStars(int _stars)
        {
            assignableStars = _stars + AdditionalStars;
        }

        private EnemyBalancing enemyBalancing;

        // Use this for initialization
        void Start()
        {
            // Looked up in Start, so an Activate before Start passes a null balancing to the runs,
            // and InstantiateObjectCmd then falls back to level 1.
            enemyBalancing = GetComponentInParent<EnemyBalancing>();
        }

        // Update is called once per frame
        void Update()
        {
            if (activated)
            {
                for (int i = 0; i < stateMachines.Length; i++)
                {
                    stateMachines[i].Update();
                }
            }
        }
        private bool activated;
        MiniStateMachine[] stateMachines;
        int explodedObjectsCounter;
        int completedCommandsCounter;
        int destroyedByPlayerCounter;

        /// <summary>
        /// Resets the counters and builds every run at once. Each run gets a star share, a WaitCmd
        /// delay and a DeathContext that names the group, this object and the run index.
        /// </summary>
        public void Activate()
        {
            activated = true;
            stateMachines = new MiniStateMachine[RepeatCount];
            CommandGroup group = GameUtil.GetNextParentComponent<CommandGroup>(gameObject);
            destroyedByPlayerCounter = 0;
            completedCommandsCounter = 0;
            explodedObjectsCounter = 0;

            float accumulatedStars = 0;
            float assignedStars = 0;
            // Stars are handed out as the floor of the running surplus, so the last run takes the
            // remainder. For example, 5 stars over 2 runs give 2.5 each, so run 0 gets 2 and run 1
            // gets floor(5 - 2) = 3.
            float starPerEnemy = (float)assignableStars / RepeatCount;
            for (int i = 0; i < RepeatCount; i++)
            {
                accumulatedStars += starPerEnemy;
                int stars = Mathf.FloorToInt(accumulatedStars - assignedStars);
                if (stars >= 1 || i == RepeatCount - 1)
                {
                    assignedStars += stars;
                }
                else
                {
                    stars = 0;
                }
                List<ICommand> cmds = new List<ICommand>();
                // Run i starts i times Delay later; for example, with Delay 0.5, run 2 waits 1 s
                // before its first command.
                if (i > 0)
                {
                    var wc = new WaitCmd();
                    wc.Duration = i * this.Delay;
                    cmds.Add(wc);
                }
                for (int j = 0; j < commands.Count; j++)
                {
                    // Each run gets its own clones, since a command holds its run's context and
                    // Finish subscriber.
                    cmds.Add(commands[j].Clone());
                }
                stateMachines[i] = new MiniStateMachine(cmds, stars, enemyBalancing);
                DeathContext context = new DeathContext();
                if (group != null)
                {
                    context.CommandGroup = group.name;
                }
                context.Command = gameObject.name;
                context.Index = i;
                stateMachines[i].ObjectExploded += OnObjectExploded;
                stateMachines[i].CommandCompleted += OnCommandCompleted;
                stateMachines[i].Activate(transform, context, mainCamera);
                // Must follow Activate, because the context it uses is created there.
                stateMachines[i].SetWeaponPowerup(i == WeaponPowerupEnemyId);
            }
        }

        /// <summary>
        /// Once every run has completed, the machine stops updating and reports completion a single
        /// time.
        /// </summary>
        private void OnCommandCompleted(MiniStateMachine _miniStateMachine)
        {
            _miniStateMachine.CommandCompleted -= OnCommandCompleted;
            _miniStateMachine.ObjectExploded -= OnObjectExploded;
            completedCommandsCounter++;
            if (completedCommandsCounter == stateMachines.Length)
            {
                activated = false;
                if (CommandCompleted != null) CommandCompleted(this);
            }
        }

        /// <summary>
        /// Counted once per run because the handler is removed on the first report. A player kill
        /// also adds to the score as an enemy or a beacon, and ObjectExploded fires only after
        /// every run has reported.
        /// </summary>
        private void OnObjectExploded(MiniStateMachine _miniStateMachine)
        {
            _miniStateMachine.ObjectExploded -= OnObjectExploded;
            if (_miniStateMachine.DestroyedByPlayer)
            {
                destroyedByPlayerCounter++;
                if (EnemyCount > 0)
                {
                    PointsManager.Instance.AddDestroyedEnemy(1);
                }
                if (BeaconCount > 0)
                {
                    PointsManager.Instance.AddDestroyedBeacon();
                }
            }
            explodedObjectsCounter++;
            if (explodedObjectsCounter == stateMachines.Length)
            {
                if (ObjectExploded != null) ObjectExploded(this);
            }
        }

        /// <summary>
        /// Lists prefabs for a single run; CommandGroup multiplies the counts by RepeatCount.
        /// </summary>
        public List<PrefetchInfo> GetPrefetchObjects()
        {
            var result = new List<PrefetchInfo>();
            for (int i = 0; i < commands.Count; i++)
            {
                var p = commands[i] as IPrefetchable;
                if (p != null)
                {
                    result.AddRange(p.GetPrefetchObjects());
                }
            }
            return result;
        }

        public void OnBeforeSerialize()
        {
            serializedCommands.Clear();
            for (int i = 0; i < commands.Count; i++)
            {
                serializedCommands.Add(commands[i].Serialize());
            }
        }

        /// <summary>
        /// Rebuilds commands from their type tags, and a record with an unrecognized tag is
        /// dropped. ResetReader is called before each Deserialize, which reads fields in the order
        /// the command's Serialize pushed them.
        /// </summary>
        public void OnAfterDeserialize()
        {
            commands.Clear();
            for (int i = 0; i < serializedCommands.Count; i++)
            {
                var cmdType = serializedCommands[i].type;
                ICommand c = null;
                if (cmdType == CommandType.WaitCmd)
                {
                    c = new WaitCmd();
                }
                else if (cmdType == CommandType.InstantiateObjectCmd)
                {
                    c = new InstantiateObjectCmd();
                }
                else if (cmdType == CommandType.MoveOnSplineCmd)
                {
                    c = new MoveOnSplineCmd();
                }
                else if (cmdType == CommandType.ShootCmd)
                {
                    c = new ShootCmd();
                }
                else if (cmdType == CommandType.ActivateWeaponCmd)
                {
                    c = new ActivateWeaponCmd();
                }
                else if (cmdType == CommandType.DeactivateWeaponCmd)
                {
                    c = new DeactivateWeaponCmd();
                }
                else if (cmdType == CommandType.StartParticleSystemCmd)
                {
                    c = new StartParticleSystemCmd();
                }
                else if (cmdType == CommandType.PlayAnimationCmd)
                {
                    c = new PlayAnimationCmd();
                }
                else if (cmdType == CommandType.TweenToCmd)
                {
                    c = new TweenToCmd();
                }
                else if (cmdType == CommandType.ShowTutorialPopupCmd)
                {
                    c = new ShowTutorialPopupCmd();
                }
                else if (cmdType == CommandType.ChangeShaderCmd)
                {
                    c = new ChangeShaderCmd();
                }
                else if (cmdType == CommandType.ActivateBossCmd)
                {
                    c = new ActivateBossCmd();
                }
                else if (cmdType == CommandType.ShowOverlayDialog)
                {
                    c = new ShowOverlayDialogCmd();
                }
                else if (cmdType == CommandType.ChangeGameState)
                {
                    c = new ChangeGameStateCmd();
                }
                else if (cmdType == CommandType.SendTrackingEvent)
                {
                    c = new SendTrackingEventCmd();
                }
                var s = serializedCommands[i];
                if (c != null)
                {
                    s.ResetReader();
                    c.Deserialize(s);
                    commands.Add(c);
                }
            }
        }
    }
}
