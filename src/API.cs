namespace TallaVik
{
    /// <summary>
    /// Holds only an endpoint address, with no other settings.
    /// </summary>
    class API
    {
        public string Url { get; set; }
    }
}
