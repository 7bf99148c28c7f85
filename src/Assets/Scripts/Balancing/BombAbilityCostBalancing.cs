/*
 * Cost balancing entry that tags its data as BombAbilityCost.
 */
namespace aldetor.balancing
{
    public class BombAbilityCostBalancing : CostBalancing
    {

        public override BalancingDataType GetBalancingDataType()
        {
            return BalancingDataType.BombAbilityCost;
        }
    }

}
