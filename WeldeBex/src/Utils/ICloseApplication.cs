namespace WeldeBex.Utils
{
    /// <summary>
    /// Closes the whole app; each platform registers its implementation.
    /// </summary>
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
