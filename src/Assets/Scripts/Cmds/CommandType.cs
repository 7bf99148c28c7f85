namespace aldetor
{
    /// <summary>The command a SerializableCommand holds (stored as a number in scene data).</summary>
    public enum CommandType
    {
        /// <summary>
        /// Stored as the integer value of the enum, so new values go at the end. Inserting or
        /// reordering changes which command every saved number loads as.
        /// </summary>
        WaitCmd, InstantiateObjectCmd, MoveOnSplineCmd, ShootCmd, ActivateWeaponCmd, DeactivateWeaponCmd,
        StartParticleSystemCmd, PlayAnimationCmd, TweenToCmd, ShowTutorialPopupCmd, ChangeShaderCmd,
        ActivateBossCmd, ShowOverlayDialog, ChangeGameState, SendTrackingEvent
    }
}
