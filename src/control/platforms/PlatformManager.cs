namespace meldenex.control.platforms
{
    /// <summary>
    /// Names the platforms for callers that compare IPlatform.type; the values are those of
    /// meldenex.data.PlatformType.
    /// </summary>
    public static class PlatformManager
    {
        public static class PlatformType
        {
            public const meldenex.data.PlatformType Android = meldenex.data.PlatformType.Android;
        }
    }
}
