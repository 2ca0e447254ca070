/*
 * Holds one directory entry's code, name, phone and email, all as strings.
 */
namespace teldera.Models
{
    public class DirectoryModel
    {
        public string code { get; set; }
        public string dir_name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
