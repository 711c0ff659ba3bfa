/*
 * Describes one installation: where it is, whether it is connected, its UTC offset and its
 * installer's contact details.
 */
namespace WeldeBex.Models
{
    public class InstallationInformations
    {
        public int ID { get; set; }
        public string GUID { get; set; }
        public string Name { get; set; }
        public bool Connected { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string Description { get; set; }
        public bool HasNewServices { get; set; }
        public string UtcOffset { get; set; }
        public Installer Installer { get; set; }

        /// <summary>
        /// Returns true as soon as any one of the installer's seven contact fields is non-null, and
        /// false only when all are null. Installer must be non-null before this is called.
        /// </summary>
        public bool hasValidInstaller()
        {
            return this.Installer.Name != null ||
                this.Installer.Street != null ||
                this.Installer.City != null ||
                this.Installer.Country != null ||
                this.Installer.PhoneNumber != null ||
                this.Installer.EmailAddress != null ||
                this.Installer.Website != null;
        }
    }
}
