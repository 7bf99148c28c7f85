/*
 * Coordinates a boss built from BossPart children. On enable it collects the parts and splits the
 * mission's boss star count among parts that carry an Enemy, in proportion to each enemy's star
 * share. ActivateBoss subscribes to every part and activates those whose dependencies are met.
 * Each part explosion re-checks dependencies so that further parts unlock, and OnExplosion or
 * OnDestruction is raised once every part reports destructed. ActivateBoss relies on OnEnable
 * having filled the part array first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using aldetor;
using aldetor.balancing;

namespace aldetor
{
  // Masterobjekt fuer die BossObjects im echten Boss
  public class Boss : MonoBehaviour, IExplodable {
    private BossPart[] allBossParts;
    /// <summary>
    /// Four entries, indexed through EnumHelper.MissionCategoryIdx.
    /// </summary>
    [SerializeField] private int[] dropableStars = new int[4];

    public int GetDropableStars(MissionCategory _category)
    {
      return dropableStars[EnumHelper.MissionCategoryIdx(_category)];
    }

    public void SetDropableStars(MissionCategory _category, int _count)
    {
      dropableStars[EnumHelper.MissionCategoryIdx(_category)] = _count;
    }

#pragma warning disable 0067
    public event OnDestructionDelegate OnDestruction;
    public event OnDestructionDelegate OnExplosion;
#pragma warning restore 0067

    void OnEnable()
    {
      allBossParts = GetComponentsInChildren<BossPart>();

      float totalStarDistribution = 0;
      for(int i = 0; i < allBossParts.Length; i++)
      {
        BossPart bossPart = allBossParts[i];
        Enemy enemy = bossPart.gameObject.GetComponent<Enemy>();
        if(enemy)
        {
          totalStarDistribution += enemy.CollectableStarDistribution;
        }
      }

      // Distribute stars on all enemies
      MissionConfig config = MissionManager.Instance.GetMissionConfig(SceneManager.GetActiveScene());
      int boss_stars = config.GetBossStars(LevelManager.Instance.Category);
      for(int i = 0; i < allBossParts.Length; i++)
      {
        BossPart bossPart = allBossParts[i];
        Enemy enemy = bossPart.gameObject.GetComponent<Enemy>();
        if(enemy)
        {
          // Example: star shares of 1 and 3 with 8 boss stars give 1/4*8 = 2 and 3/4*8 = 6.
          // Because each share is rounded separately, the sum can differ from boss_stars.
          int stars = Mathf.RoundToInt(enemy.CollectableStarDistribution / totalStarDistribution * boss_stars);
          bossPart.SetDropableStars(stars);
        }
      }
    }

    public void ActivateBoss()
    {
      for(int i = 0; i < allBossParts.Length; i++)
      {
        BossPart bossPart = allBossParts[i];
        bossPart.Exploded += onObjectExploded;
        bossPart.Destructed += onObjectDestructed;
        bossPart.CheckDependenciesAndActivate();
      }
    }

    private void onObjectDestructed(BossPart _bossPart)
    {
      // Unsubscribing first means each part reports its destruction here only once.
      _bossPart.Destructed -= onObjectDestructed;
      bool allDone = true;
      for(int i = 0; i < allBossParts.Length; i++)
      {
        if(!allBossParts[i].IsDestructed)
        {
          allDone = false;
        }
      }

      if(allDone && OnDestruction != null)
      {
        OnDestruction(gameObject);
      }
    }

    private void onObjectExploded(BossPart _bossPart)
    {
      _bossPart.Exploded-= onObjectExploded;
      bool allDone = true;
      for(int i = 0; i < allBossParts.Length; i++)
      {
        // Re-checking every part is what activates parts whose dependencies have just become
        // destructed.
        allBossParts[i].CheckDependenciesAndActivate();
        if(!allBossParts[i].IsDestructed)
        {
          allDone = false;
        }
      }

      if(allDone && OnExplosion != null)
      {
        OnExplosion(gameObject);
      }
    }
  }
}
