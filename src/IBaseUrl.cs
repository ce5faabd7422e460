namespace AlmeBex
{
    /// <summary>
    /// Base URL of the app's files, given by the platform through DependencyService.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}
