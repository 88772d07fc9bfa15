using System;

namespace Busbar_2019_2020_2021.Commands.App.UI
{
    /// <summary>
    /// The Tracking class is used to display the time they spend on an item in the element list when the user selects an option.
    /// ,and to create a log for us.
    /// </summary>
    public class Tracking
    {
        /*Class Properties:*/
        public string Main_Group_Name { get; set; }
        public string Plug_In_Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// A TimeSpan, so it holds a duration rather than a moment; it stays zero until assigned.
        /// </summary>
        public TimeSpan Proces_Time { get; set; }
        public string Button_Name { get; set; }
    }
}
