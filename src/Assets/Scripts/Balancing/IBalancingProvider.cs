namespace aldetor.balancing
{
    /// <summary>An object (player ship, enemy) whose children take their balancing from it.</summary>
    public interface IBalancingProvider
    {
        BalancingProvider GetBalancing();
        int GetLevel();
    }
}
