/*
 * Holds three static path strings that any code can read or set without an instance.
 */
namespace Busbar_2025.UserForms
{
    public class Files
    {
        public static string User_path { get; set; }
        public static string Pass_path { get; set; }
        public static string Login_path { get; set; }    }
}
