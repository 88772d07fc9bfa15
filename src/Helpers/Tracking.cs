/*
 * Plain data holder for one usage record: product group, add-in and button names, user email and
 * processing time.
 */
using System;

namespace Busbar_2025.Helpers
{
    public class Tracking
    {
        public string Main_Group_Name { get; set; }
        public string Plug_In_Name { get; set; }
        public string Email { get; set; }
        public TimeSpan Proces_Time { get; set; }
        public string Button_Name { get; set; }
    }


}
