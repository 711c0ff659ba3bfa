namespace WeldeBex.Models
{
    /// <summary>
    /// One row under the self-sufficiency charts: a translatable title and its text (ToString).
    /// </summary>
    public interface IAutarkyInfo
    {
        string Title { get; set; }
        bool ShowLineUpper { get; set; }
        bool IsVisible { get; set; }
    }
}
