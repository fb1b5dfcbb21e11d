namespace TallaVik
{
    /// <summary>
    /// Identifies the reporting client by badge and number, the same pair DATA carries.
    /// </summary>
    class Meta
    {
        public string Badge { get; set; }
        public int Client { get; set; }
    }
}
