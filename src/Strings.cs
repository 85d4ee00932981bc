namespace General
{
    /// <summary>
    /// Gives the texts of the current language.
    /// </summary>
    public static class Strings
    {
        public static IStrings Current { get; } = new EnglishStrings();
    }
}
