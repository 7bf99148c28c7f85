using System;

namespace aldetor
{
    /// <summary>One step of a CommandStateMachine; raises Finish when done.</summary>
    public interface ICommand
    {
        /// <summary>
        /// Commands here raise this either from OnEnterState for instant steps, or from OnUpdate
        /// for steps that wait.
        /// </summary>
        event Action Finish;

        /// <summary>
        /// Must come before OnEnterState, because the commands read the context object there.
        /// </summary>
        void SetContext(CommandContext _context);
        void OnEnterState();
        void OnExitState();
        void OnUpdate();
        /// <summary>
        /// Copies only the configured fields, not run state or context, so a clone needs SetContext
        /// before it runs.
        /// </summary>
        ICommand Clone();
        SerializableCommand Serialize();
        /// <summary>
        /// Must read each kind of value in the same order Serialize pushed it, or fields get each
        /// other's values.
        /// </summary>
        void Deserialize(SerializableCommand _data);
    }
}
