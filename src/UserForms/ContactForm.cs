using System;
using System.Drawing;
using System.Windows.Forms;
using Busbar_2025.Commands;
using Busbar_2025.MaterialSkinFiles.Controls;
using Newtonsoft.Json.Linq;

namespace Busbar_2025.UserForms
{
    /// <summary>Contact form: the user's messages to VELVEREN (busbar_plugin_user_messages.php) and a new one to send.</summary>
    public class ContactForm : MaterialForm
    {
        private readonly ListBox messagesList = new ListBox { Dock = DockStyle.Top, Height = 160 };
        private readonly MaterialTextBox2 subjectBox = new MaterialTextBox2 { Dock = DockStyle.Top, Hint = "Subject" };
        private readonly MaterialMultiLineTextBox2 messageBox = new MaterialMultiLineTextBox2 { Dock = DockStyle.Fill, Hint = "Message" };
        private readonly MaterialButton sendButton = new MaterialButton { Dock = DockStyle.Bottom, Text = "Send" };

        public ContactForm()
        {
            Name = nameof(ContactForm);
            Text = Language.Query("Contact");
            Size = new Size(500, 500);
            Controls.Add(messageBox);
            Controls.Add(subjectBox);
            Controls.Add(messagesList);
            Controls.Add(sendButton);
            sendButton.Click += (sender, e) => Send();
            ShowMessages(ImportantJsons.previous_messages);
        }

        /// <summary>Sends the message and shows the user's messages the server answers with.</summary>
        public void Send()
        {
            if (string.IsNullOrWhiteSpace(messageBox.Text))
            {
                MessageBox.Show(Language.Query("Please write your message."), Language.Query("Information"));
                return;
            }
            string response = Helper.Sorgu("https://plugin-api.example/busbar/structures/plugin/busbar_plugin_user_messages.php",
                "key=YOUR_API_KEY&email=" + new FileManager(Files.User_path).ReadFromFile() + "&subject=" + Uri.EscapeDataString(subjectBox.Text) + "&message=" + Uri.EscapeDataString(messageBox.Text));
            ImportantJsons.previous_messages = JObject.Parse(response);
            ShowMessages(ImportantJsons.previous_messages);
            subjectBox.Text = messageBox.Text = string.Empty;
        }

        private void ShowMessages(JObject messages)
        {
            messagesList.Items.Clear();
            foreach (JToken item in messages?["Busbar_PlugIn_User_Messages"] ?? new JArray())
                messagesList.Items.Add(item["created_at"] + "  " + item["subject"] + ": " + item["message"]);
        }
    }
}
