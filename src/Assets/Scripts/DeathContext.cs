using System;

namespace aldetor
{

    /// <summary>
    /// Context for the destructible death informing about the info on how it died.
    /// This is filled using the UI mouse command group system and used inside the death statistics.
    /// </summary>
    public class DeathContext
    {
        public string       CommandGroup;   // a string like "HangarScene" or "FlightScene"
        public string       Command;        // the name of the button
        public int          Index;          // additional index if multiple buttons are handled by the same 
                                            // callback (e.g. store items)

        public DeathContext()
        {
        }

        /// <summary>
        /// Builds a fresh instance on every read, so a caller can change the returned context
        /// without affecting any other caller.
        /// </summary>
        public static DeathContext PlayerContext
        {
        get {
                DeathContext deathContext = new DeathContext();
                // Group and command both hold "Player" and Index stays 0.
                deathContext.CommandGroup = "Player";
                deathContext.Command = "Player";
                deathContext.Index = 0;

                return deathContext;
            }
        }
    }
}
