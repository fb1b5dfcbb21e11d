namespace TallaVik
{
    /// <summary>
    /// Connection settings only; nothing shown reads them.
    /// </summary>
    class Database
    {
        public string host { get; set; }
        public int port { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public string database { get; set; }
    }
}
