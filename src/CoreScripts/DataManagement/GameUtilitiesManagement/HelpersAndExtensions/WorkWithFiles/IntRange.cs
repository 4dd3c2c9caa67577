namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles
{
    /// <summary>
    /// An inclusive range of ints read from a {"min", "max"} JSON object.
    /// </summary>
    public class IntRange
    {
        public int Min { get; set; }
        public int Max { get; set; }
    }
}
