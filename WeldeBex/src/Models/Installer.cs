namespace WeldeBex.Models
{
    /// <summary>
    /// Contact details of the installer; any field may be missing.
    /// </summary>
    public class Installer
    {
        public string Name { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public string Website { get; set; }
    }
}
