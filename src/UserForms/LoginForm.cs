/*
 * Runs a login window in which an email and password are sent to a remote account endpoint through
 * Helper.Sorgu, and the text of the response picks what happens next. After a successful reply, a
 * second user-log request returns a status; only status "1" writes a login flag, the email and the
 * protected password to files and closes the form. Construction order matters, since
 * GeneralInitialize reads the theme that MaterialSkinInitialize sets up. Key handlers let Tab
 * cycle between the two text boxes and handle Ctrl+V, Ctrl+A and Ctrl+C by hand.
 */
using System;
using System.Windows.Forms;
using Busbar_2025.MaterialSkinFiles;
using Busbar_2025.Commands;
using Busbar_2025.UserForms.Components;
using Busbar_2025.MaterialSkinFiles.Controls;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Busbar_2025.UserForms
{
    public partial class LoginForm : MaterialForm
    {
        /// <summary>
        /// Holds the skin manager whose Theme GeneralInitialize reads, so it must be assigned
        /// before GeneralInitialize runs.
        /// </summary>
        MaterialSkinInitializer materialSkinInitilazer;
        /// <summary>
        /// The array order is the Tab order used by TextBox_KeyDown: email box first, password box
        /// second.
        /// </summary>
        MaterialTextBox2[] textBoxes;

        public LoginForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it passes the designer-created header switch
            // and label.
            MaterialSkinInitialize();
            GeneralInitialize();
        }

        void MaterialSkinInitialize()
        {
            // Passes the header's switch and label along with a fixed 500 by 700 form size.
            materialSkinInitilazer = new MaterialSkinInitializer(this,velverenHeader1.materialSwitch,velverenHeader1.materialLabel, new System.Drawing.Size(500, 700));
            materialSkinInitilazer.Initialize();
        }
        void GeneralInitialize()
        { 
            // Add KeyDown event handler to each TextBox
            textBoxes = new MaterialTextBox2[] { textBox1, textBox2 };
            foreach (var textBox in textBoxes)
            {
                textBox.KeyDown += TextBox_KeyDown;
            }

            // The header image follows the theme in effect when the form is built: the white
            // variant for dark, the default otherwise.
            if (materialSkinInitilazer.materialSkinManager.Theme.Equals(MaterialSkinManager.Themes.DARK))
            {
                pictureBox1.Image = Properties.Resources.LOGIN_W;
            }
            else
            {
                pictureBox1.Image = Properties.Resources.login_new;
            }
        }
      
        /// <summary>
        /// Tab wraps around the array: from textBox2 at index 1, (1 + 1) % 2 gives 0, so focus
        /// returns to textBox1. A sender not in the array gives IndexOf -1, and focus goes to index
        /// 0.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                // Find the current TextBox index
                int currentIndex = Array.IndexOf(textBoxes, sender);

                // Calculate the index of the next TextBox
                int nextIndex = (currentIndex + 1) % textBoxes.Length;

                // Move focus to the next TextBox
                textBoxes[nextIndex].Focus();
                textBoxes[nextIndex].Select();

                // Mark the event as handled to prevent default Tab behavior
                e.Handled = true;
                // SuppressKeyPress stops the Tab key from reaching the control, so the default
                // focus change does not also happen.
                e.SuppressKeyPress = true;
            }
        }
        /// <summary>
        /// Sends the escaped email, the current app version and plugin id 1 to the user-log
        /// endpoint and returns the raw response text.
        /// </summary>
        string UserLog()
        {
            try
            {
                return Helper.Sorgu("https://plugin-portal.example/busbar/structures/plugin/busbar_plugin_userlog.php",
               "key=API_KEY_PLACEHOLDER" + "&" + "question=" + "userlog" + "&" + "email=" + Uri.EscapeDataString(textBox1.Text.ToString())
               + "&" + "usedVersion=" + Commands.App.Version.current_version + "&" + "pluginId=" + "1");
            }
            catch
            {
                // Any exception yields this fixed string, which contains none of "0", "1" or "2",
                // so the caller shows "Please Try Again!".
                return "Hata";
            }
        }

        private void signuplabel_Click(object sender, EventArgs e)
        {
           Helper.UrlDirector(PlugIn_Info.registrationUrl);
        }

        private void velverenLabel3_Click(object sender, EventArgs e)
        {
            Helper.UrlDirector(PlugIn_Info.forgotPasswordUrl);
        }

        private void velverenButton1_Click(object sender, EventArgs e)
        {
            string pluginId = "1";
            string url = "https://plugin-portal.example/registration/account_options/account.php";
            string data = "key=API_KEY_PLACEHOLDER" + "&" + "question=Login" + "&" + "email=" + Uri.EscapeDataString(textBox1.Text.ToString()) + "&" + "password=" + Uri.EscapeDataString(textBox2.Text.ToString()) + "&" + "pluginId=" + pluginId;

            // Both fields must be non-empty before any request is sent, though the request data is
            // built before these checks.
            if (textBox1.Text.Length > 0)
            {
                if (textBox2.Text.Length > 0)
                {
                    // Responses are matched by substring. Each later else-if condition calls
                    // Helper.Sorgu again instead of reusing this first response.
                    if (Helper.Sorgu(url, data).Contains("Succesful"))
                    {
                        string userLog = UserLog();
                        // The status checks run in order, so a response such as "10" contains "0"
                        // and shows the sign-in message, not the success path.
                        if (userLog.Contains("0"))
                        {
                            var snackbar = new MaterialSnackBar("Please Sign In First!", 3000);
                            snackbar.Show(this);
                        }
                        else if (userLog.Contains("1"))
                        {
                            MaterialMessageBox.Show("Login Succesful!", "Login Status", true);
                            FileManager loginfile = new FileManager(Files.Login_path);
                            FileManager userfile = new FileManager(Files.User_path);
                            FileManager passfile = new FileManager(Files.Pass_path);
                            // Writes "1" as the stored login flag next to the user and password
                            // files.
                            loginfile.WriteToFile("1");
                            userfile.WriteToFile(textBox1.Text);
                            // The password is encrypted with DPAPI in CurrentUser scope with no
                            // extra entropy, then Base64-encoded so it can be stored as text. Only
                            // the same Windows user can unprotect it.
                            passfile.WriteToFile(Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(textBox2.Text), null, DataProtectionScope.CurrentUser)));
                            // Closing the form is the only path that ends the login after a
                            // success; every other branch leaves the form open for another try.
                            this.Close();
                        }
                        else if (userLog.Contains("2"))
                        {
                            var snackbar = new MaterialSnackBar("You have to enter activation code!", 3000);
                            snackbar.Show(this);
                        }
                        else
                        {
                            var snackbar = new MaterialSnackBar("Please Try Again!", 3000);
                            snackbar.Show(this);
                        }

                    }
                    else if (Helper.Sorgu(url, data).Contains("Wrong Password"))
                    {
                        var snackbar = new MaterialSnackBar("Wrong Password!", 3000);
                        snackbar.Show(this);
                    }
                    else if (Helper.Sorgu(url, data).Contains("Sign Up"))
                    {
                        var snackbar = new MaterialSnackBar("Please Sign Up!", 3000);
                        snackbar.Show(this);
                    }
                    else
                    {
                        // Reached when the response contains none of "Succesful", "Wrong Password"
                        // or "Sign Up".
                        var snackbar = new MaterialSnackBar("You have to enter activation code and update your status!", 3000);
                        snackbar.Show(this);
                    }
                }
                else
                {
                    var snackbar = new MaterialSnackBar("Please enter password!", 3000);
                    snackbar.Show(this);
                }
            }

            else
            {
                var snackbar = new MaterialSnackBar("Please enter email!", 3000);
                snackbar.Show(this);
            }
        }

        private void LoginForm_Shown(object sender, EventArgs e)
        {
            // Centers the form once it is first shown, after the skin initializer has set its
            // size.
            this.CenterToScreen();
        }

        /// <summary>
        /// The paste branch replaces the whole email text with the clipboard text instead of
        /// inserting it at the caret.
        /// </summary>
        private void textBox1_KeyUp(object sender, KeyEventArgs e)
        {
            //CTRL + V
            if (e.Control && e.KeyCode == Keys.V && Clipboard.ContainsText())
            {
                textBox1.Text = Clipboard.GetText().ToString();
            }

            //CTRL + A
            if (e.Control && e.KeyCode == Keys.A)
            {
                textBox1.SelectAll();
            }

            //CTRL + C
            if (e.Control && e.KeyCode == Keys.C && textBox1.SelectedText.Length > 0)
            {
                Clipboard.SetText(textBox1.SelectedText);
            }
        }

        /// <summary>
        /// Same clipboard handling as textBox1_KeyUp, applied to the password box.
        /// </summary>
        private void textBox2_KeyUp(object sender, KeyEventArgs e)
        {
            //CTRL + V
            if (e.Control && e.KeyCode == Keys.V && Clipboard.ContainsText())
            {
                textBox2.Text = Clipboard.GetText().ToString();
            }

            //CTRL + A
            if (e.Control && e.KeyCode == Keys.A)
            {
                textBox2.SelectAll();
            }

            //CTRL + C
            if (e.Control && e.KeyCode == Keys.C && textBox2.SelectedText.Length > 0)
            {
                Clipboard.SetText(textBox2.SelectedText);
            }
        }

        /// <summary>
        /// Sends Tab from the email box straight to the password box and selects its whole content.
        /// </summary>
        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            //Tab basma
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = true;
                textBox2.Focus();
                textBox2.SelectAll();
            }
        }
    }
}
