/*
 * Holds app-wide static settings: the login, API and student photo endpoints and the app's display
 * name, readable without an instance.
 */
namespace teldera.Libraries
{
    public class MobileConfig
    {
        public static string LoginAPILink = "https://eportal.university.example/COOPERP/Mobile/Loginaspx.aspx";
        public static string AppLink = "https://eadmin.university.example/API/mobileapi.aspx";
        public static string PhotoLink = "https://eadmin.university.example/COOPERP/StudentInfo/Photos/";

        public static string AppName = "Campus Mobile";
    }
}
