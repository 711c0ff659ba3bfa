/*
 * Holds an installation's numeric ID, its name and its GUID string.
 */
namespace WeldeBex.Models
{
    public class Installation
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string GUID { get; set; }
    }
}
