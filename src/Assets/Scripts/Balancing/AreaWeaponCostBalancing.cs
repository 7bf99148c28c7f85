/*
 * Cost balancing entry that tags its data as AreaWeaponCost.
 */
namespace aldetor.balancing
{
    public class AreaWeaponCostBalancing : CostBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.AreaWeaponCost;
        }
    }

}
