namespace UnityEngine.UI.Extensions
{

    /// <summary>
    /// Ways an autocomplete search can be run: array sorting or LINQ.
    /// </summary>
    public enum AutoCompleteSearchType
    {
        ArraySort,
        Linq
    };
}
