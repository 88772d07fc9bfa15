// The program's MaterialSkin controls, plain WinForms: the skin manager (theme and colour scheme of the managed forms).
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Busbar_2025.MaterialSkinFiles.Controls;

namespace Busbar_2025.MaterialSkinFiles
{
    public class MaterialSkinManager
    {
        public enum Themes
        {
            LIGHT,
            DARK
        }

        /// <summary>Text styles a MaterialLabel can be given.</summary>
        public enum fontType
        {
            H3,
            H4,
            H5,
            Subtitle1,
            Caption
        }

        private static MaterialSkinManager instance;
        private static readonly object instanceLock = new object();

        public static MaterialSkinManager Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new MaterialSkinManager();
                    return instance;
                }
            }
        }

        private readonly List<MaterialForm> forms = new List<MaterialForm>();
        private Themes theme = Themes.LIGHT;
        private ColorScheme colorScheme;

        private MaterialSkinManager()
        {
        }

        /// <summary>When true, the theme's back colour is also given to the Material controls of the managed forms.</summary>
        public bool EnforceBackcolorOnAllComponents { get; set; }

        public Themes Theme
        {
            get => theme;
            set
            {
                theme = value;
                ApplyToAll();
            }
        }

        public ColorScheme ColorScheme
        {
            get => colorScheme;
            set
            {
                colorScheme = value;
                ApplyToAll();
            }
        }

        private Color BackgroundColor => theme == Themes.LIGHT ? Color.FromArgb(242, 242, 242) : Color.FromArgb(50, 50, 50);

        private Color TextColor => theme == Themes.LIGHT ? Color.FromArgb(33, 33, 33) : Color.White;

        public void AddFormToManage(MaterialForm materialForm)
        {
            if (materialForm == null || forms.Contains(materialForm))
                return;
            forms.Add(materialForm);
            materialForm.FormClosed += (sender, e) => forms.Remove(materialForm);
            Apply(materialForm);
        }

        private void ApplyToAll()
        {
            foreach (MaterialForm form in forms.ToArray())
                Apply(form);
        }

        private void Apply(MaterialForm form)
        {
            if (form.IsDisposed)
                return;
            form.BackColor = BackgroundColor;
            form.ForeColor = TextColor;
            if (EnforceBackcolorOnAllComponents)
                ApplyToControls(form.Controls);
        }

        private void ApplyToControls(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is MaterialCard || control is MaterialLabel || control is MaterialCheckbox
                    || control is MaterialRadioButton || control is MaterialSwitch)
                {
                    control.BackColor = BackgroundColor;
                    control.ForeColor = TextColor;
                }
                if (control.HasChildren)
                    ApplyToControls(control.Controls);
            }
        }
    }
}
