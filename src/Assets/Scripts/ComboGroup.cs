namespace aldetor
{
    /// <summary>Combo of command groups: the waves Combo_N report their kill ratio, beacons and boss do not.</summary>
    public enum ComboGroup
    {
        Combo_1, Combo_2, Combo_3, Combo_4, Combo_5, Combo_6, Combo_7, Combo_8, Combo_9, Combo_10,
        Combo_Beacon, Combo_Boss
    }
}
