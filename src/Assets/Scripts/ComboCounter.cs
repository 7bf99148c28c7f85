using UnityEngine;
using System;
using System.Collections.Generic;

namespace aldetor
{
  public class ComboCounterData
  {
    public int totalEnemies;
    public int killedEnemies;
  }

  //Für das Level: Tracken, ob alle Wellen einer C2 abgeschlossen sind
  public class ComboCounter
  {
    private Dictionary< ComboGroup, int> combos = new Dictionary<ComboGroup, int>();
    private Dictionary< ComboGroup, ComboCounterData> stats = new Dictionary<ComboGroup, ComboCounterData>();

    //Tells the manager how many combogroups are in the level, that can be completed
    public void ConfigureGroup(ComboGroup _combo, int _groupCount)
    {
      // Each call adds one pending event for the group, whatever _groupCount is.
      if(!combos.ContainsKey(_combo))
      {
        combos.Add(_combo, 0);
      }
      combos[_combo] ++;
    }

    public event Action AllGroupsCompleted;
    public event Action<ComboGroup, ComboCounterData> ComboCompleted;

    //Asks the manager to decrease the count of remaining wave events in this combogroup, and to check it this was the last
    public void MarkCompletedGroup(ComboGroup _combo, int _totalEnemies, int _killedEnemies)
    {
      // Stats add up across every event of a group and are reported once, with the last one.
      if(!stats.ContainsKey(_combo))
      {
        stats.Add(_combo, new ComboCounterData());
      }

      stats[_combo].killedEnemies += _killedEnemies;
      stats[_combo].totalEnemies += _totalEnemies;

      // Requires the group to have been configured first, or this lookup throws.
      combos[_combo]--;
      //if count is 0 this was the last event to be completed for this combo
      if(combos[_combo] == 0 && ComboCompleted != null)
      {
        ComboCompleted(_combo, stats[_combo]);
      }
      //check if all combos are completed
      bool allCompleted = true;
      foreach(KeyValuePair<ComboGroup, int> pair in combos)
      {
        if(pair.Value > 0)
        {
          allCompleted = false;
          break;
        }
      }

      if(allCompleted && AllGroupsCompleted != null)
      {
        AllGroupsCompleted();
      }
    }
  }
}
