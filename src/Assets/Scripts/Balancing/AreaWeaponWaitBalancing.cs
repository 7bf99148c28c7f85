/*
 * Wait balancing entry that tags its data as AreaWeaponWait.
 */
namespace aldetor.balancing
{
    public class AreaWeaponWaitBalancing : WaitBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.AreaWeaponWait;
        }
    }

}
