namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions
{
    /// <summary>
    /// An int amount held by reference, so readonly holders can still change it. It holds a plain
    /// int.
    /// </summary>
    public class LockedInt
    {
        public int Value { get; set; }
    }
}
