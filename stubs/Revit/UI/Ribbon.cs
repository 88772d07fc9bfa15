// Part of the Revit stand-in: the ribbon API of Autodesk.Revit.UI, recording what an add-in builds and mirroring it in Autodesk.Windows.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Events;
using AW = Autodesk.Windows;

namespace Autodesk.Revit.UI
{
    public enum ContextualHelpType { None, Url, ContextId, ChmFile }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType helpType, string helpPath)
        {
            HelpType = helpType;
            HelpPath = helpPath;
        }
        public ContextualHelpType HelpType { get; set; }
        public string HelpPath { get; set; }
        public string HelpTopicUrl { get; set; }
        public void Launch() { Console.WriteLine("[Revit] Help: " + HelpPath); }
    }

    public enum RibbonItemType { PushButton, PulldownButton, SplitButton, ToggleButton, ComboBoxMember, ComboBox, TextBox, RadioButtonGroup }

    // ---------- data ----------

    public abstract class RibbonItemData
    {
        private ContextualHelp help;
        protected RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string Text { get; set; }
        public string ToolTip { get; set; }
        public string LongDescription { get; set; }
        public object ToolTipImage { get; set; }
        public void SetContextualHelp(ContextualHelp contextualHelp) { help = contextualHelp; }
        public ContextualHelp GetContextualHelp() => help;
    }

    public abstract class ButtonData : RibbonItemData
    {
        protected ButtonData(string name, string text) : base(name) { Text = text; }
        public object Image { get; set; }
        public object LargeImage { get; set; }
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButtonData : ButtonData
    {
        public PulldownButtonData(string name, string text) : base(name, text) { }
    }

    public class SplitButtonData : PulldownButtonData
    {
        public SplitButtonData(string name, string text) : base(name, text) { }
    }

    public class ComboBoxData : RibbonItemData
    {
        public ComboBoxData(string name) : base(name) { }
    }

    public class ComboBoxMemberData : ButtonData
    {
        public ComboBoxMemberData(string name, string text) : base(name, text) { }
        public string GroupName { get; set; }
    }

    // ---------- items ----------

    public class RibbonItem
    {
        private readonly AW.RibbonItem ribbonItem;
        private ContextualHelp help;
        private string itemText;
        private bool enabled = true, visible = true;
        private string toolTip, longDescription;

        internal RibbonItem(RibbonItemData data, AW.RibbonItem mirror, string idPrefix, RibbonItemType type)
        {
            Name = data.Name;
            ItemType = type;
            ribbonItem = mirror;
            mirror.RevitItem = this;
            mirror.Id = idPrefix + "%" + data.Name;
            mirror.Name = data.Name;
            mirror.AutomationName = data.Name;
            ItemText = data.Text ?? data.Name;
            ToolTip = data.ToolTip;
            LongDescription = data.LongDescription;
            help = data.GetContextualHelp();
        }

        public string Name { get; }
        public RibbonItemType ItemType { get; }

        public string ItemText
        {
            get => itemText;
            set { itemText = value; ribbonItem.Text = value; }
        }
        public bool Enabled
        {
            get => enabled;
            set { enabled = value; ribbonItem.IsEnabled = value; }
        }
        public bool Visible
        {
            get => visible;
            set { visible = value; ribbonItem.IsVisible = value; }
        }
        public string ToolTip
        {
            get => toolTip;
            set { toolTip = value; ribbonItem.ToolTip = value; }
        }
        public string LongDescription
        {
            get => longDescription;
            set { longDescription = value; ribbonItem.Description = value; }
        }
        public object ToolTipImage { get; set; }

        public void SetContextualHelp(ContextualHelp contextualHelp) { help = contextualHelp; }
        public ContextualHelp GetContextualHelp() => help;

        // Revit keeps this non-public; add-ins find it by reflection (InternalMethodUIRevitItemConverter).
        internal AW.RibbonItem getRibbonItem() => ribbonItem;

        public override string ToString() => ItemText ?? Name;
    }

    public class RibbonButton : RibbonItem
    {
        private object image, largeImage;
        internal RibbonButton(ButtonData data, AW.RibbonItem mirror, string idPrefix, RibbonItemType type) : base(data, mirror, idPrefix, type)
        {
            Image = data.Image;
            LargeImage = data.LargeImage;
        }
        public object Image
        {
            get => image;
            set { image = value; getRibbonItem().Image = value; }
        }
        public object LargeImage
        {
            get => largeImage;
            set { largeImage = value; getRibbonItem().LargeImage = value; }
        }
    }

    public class PushButton : RibbonButton
    {
        internal PushButton(PushButtonData data, string idPrefix)
            : base(data, new AW.RibbonButton(), idPrefix, RibbonItemType.PushButton)
        {
            ClassName = data.ClassName;
            AssemblyName = data.AssemblyName;
            AvailabilityClassName = data.AvailabilityClassName;
        }
        public string ClassName { get; set; }
        public string AssemblyName { get; }
        public string AvailabilityClassName { get; set; }
    }

    public class PulldownButton : RibbonButton
    {
        private readonly List<PushButton> items = new List<PushButton>();
        private readonly string idPrefix;

        internal PulldownButton(PulldownButtonData data, string idPrefix, RibbonItemType type)
            : base(data, new AW.RibbonSplitButton { IsSplit = type == RibbonItemType.SplitButton }, idPrefix, type)
        {
            this.idPrefix = idPrefix + "%" + data.Name;
        }

        internal AW.RibbonSplitButton Mirror => (AW.RibbonSplitButton)getRibbonItem();

        public PushButton AddPushButton(PushButtonData buttonData)
        {
            if (buttonData == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("buttonData");
            if (items.Any(i => i.Name == buttonData.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name '" + buttonData.Name + "' is already used in this pulldown button.");
            var button = new PushButton(buttonData, idPrefix);
            items.Add(button);
            Mirror.Items.Add(button.getRibbonItem());
            OnPushButtonAdded(button);
            return button;
        }

        public void AddSeparator() { Mirror.Items.Add(new AW.RibbonSeparator()); }

        public IList<PushButton> GetItems() => items.ToList();

        internal virtual void OnPushButtonAdded(PushButton button) { }
    }

    public class SplitButton : PulldownButton
    {
        private PushButton current;

        internal SplitButton(SplitButtonData data, string idPrefix) : base(data, idPrefix, RibbonItemType.SplitButton) { }

        public bool IsSynchronizedWithCurrentItem { get; set; } = true;

        public PushButton CurrentButton
        {
            get => current;
            set
            {
                current = value;
                Mirror.Current = value?.getRibbonItem();
            }
        }

        internal override void OnPushButtonAdded(PushButton button)
        {
            if (current == null) CurrentButton = button;
        }
    }

    public class ComboBoxMember : RibbonButton
    {
        internal ComboBoxMember(ComboBoxMemberData data, string idPrefix, ComboBox owner)
            : base(data, new AW.RibbonButton(), idPrefix, RibbonItemType.ComboBoxMember)
        {
            GroupName = data.GroupName;
            Owner = owner;
        }
        internal ComboBox Owner { get; }
        public string GroupName { get; }
    }

    /// <summary>A ribbon text box; the add-in only keeps and prompts it.</summary>
    public class TextBox : RibbonItem
    {
        internal TextBox(RibbonItemData data, string idPrefix) : base(data, new AW.RibbonItem(), idPrefix, RibbonItemType.TextBox) { }
        public string PromptText { get; set; }
        public object Value { get; set; }
    }

    public class ComboBox : RibbonItem
    {
        private readonly List<ComboBoxMember> items = new List<ComboBoxMember>();
        private readonly string idPrefix;
        private ComboBoxMember current;

        internal ComboBox(ComboBoxData data, string idPrefix)
            : base(data, new AW.RibbonCombo(), idPrefix, RibbonItemType.ComboBox)
        {
            this.idPrefix = idPrefix + "%" + data.Name;
        }

        private AW.RibbonCombo Mirror => (AW.RibbonCombo)getRibbonItem();

        public event EventHandler<ComboBoxCurrentChangedEventArgs> CurrentChanged;

        public ComboBoxMember Current
        {
            get => current;
            set
            {
                if (value == current) return;
                if (value != null && !items.Contains(value))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The member does not belong to this combo box.");
                ComboBoxMember old = current;
                current = value;
                Mirror.Current = value?.getRibbonItem();
                CurrentChanged?.Invoke(this, new ComboBoxCurrentChangedEventArgs(old, value));
            }
        }

        public ComboBoxMember AddItem(ComboBoxMemberData memberData)
        {
            if (memberData == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("memberData");
            var member = new ComboBoxMember(memberData, idPrefix, this);
            items.Add(member);
            Mirror.Items.Add(member.getRibbonItem());
            if (current == null)
            {
                current = member;
                Mirror.Current = member.getRibbonItem();
            }
            return member;
        }

        public IList<ComboBoxMember> AddItems(IList<ComboBoxMemberData> memberDataList) => memberDataList.Select(AddItem).ToList();

        public void AddSeparator() { Mirror.Items.Add(new AW.RibbonSeparator()); }

        public IList<ComboBoxMember> GetItems() => items.ToList();
    }

    // ---------- panel ----------

    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();
        private readonly AW.RibbonPanel panel;
        private readonly string idPrefix;
        private bool enabled = true, visible = true;

        internal RibbonPanel(string tabName, string panelName, AW.RibbonPanel mirror)
        {
            Name = panelName;
            panel = mirror;
            idPrefix = "CustomCtrl_%CustomCtrl_%" + tabName + "%" + panelName;
        }

        public string Name { get; set; }
        public string Title
        {
            get => panel.Source.Title;
            set => panel.Source.Title = value;
        }
        public bool Enabled
        {
            get => enabled;
            set { enabled = value; panel.IsEnabled = value; foreach (var i in items) i.Enabled = value; }
        }
        public bool Visible
        {
            get => visible;
            set { visible = value; panel.IsVisible = value; }
        }

        internal AW.RibbonPanel Mirror => panel;

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            RibbonItem item = Create(itemData);
            items.Add(item);
            panel.Source.Items.Add(item.getRibbonItem());
            return item;
        }

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => AddStacked(item1, item2);

        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) => AddStacked(item1, item2, item3);

        private IList<RibbonItem> AddStacked(params RibbonItemData[] data)
        {
            if (data.Any(d => d is SplitButtonData))
                throw new Autodesk.Revit.Exceptions.ArgumentException("A split button cannot be stacked.");
            return data.Select(AddItem).ToList();
        }

        public void AddSeparator() { panel.Source.Items.Add(new AW.RibbonSeparator()); }

        public void AddSlideOut() { panel.Source.Items.Add(new AW.RibbonSeparator { Name = "SlideOut" }); }

        public IList<RibbonItem> GetItems() => items.ToList();

        private RibbonItem Create(RibbonItemData data)
        {
            if (data == null) throw new Autodesk.Revit.Exceptions.ArgumentNullException("itemData");
            if (items.Any(i => i.Name == data.Name))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The name '" + data.Name + "' is already used in panel '" + Name + "'.");
            switch (data)
            {
                case PushButtonData push: return new PushButton(push, idPrefix);
                case SplitButtonData split: return new SplitButton(split, idPrefix);
                case PulldownButtonData pulldown: return new PulldownButton(pulldown, idPrefix, RibbonItemType.PulldownButton);
                case ComboBoxData combo: return new ComboBox(combo, idPrefix);
                default: throw new Autodesk.Revit.Exceptions.ArgumentException("This kind of item cannot be added to a panel: " + data.GetType().Name);
            }
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }

    public class ComboBoxCurrentChangedEventArgs : EventArgs
    {
        public ComboBoxCurrentChangedEventArgs(ComboBoxMember oldValue, ComboBoxMember newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public ComboBoxMember OldValue { get; }
        public ComboBoxMember NewValue { get; }
    }
}
