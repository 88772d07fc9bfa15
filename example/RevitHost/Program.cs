// The host example: does Revit's part for an add-in (reads its .addin manifest, starts it, clicks its buttons, runs its commands) over the Revit stand-in.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using AW = Autodesk.Windows;
using Forms = System.Windows.Forms;

namespace RevitHost
{
    public static class Program
    {
        static UIApplication uiapp;
        static Assembly addin;

        public static int Main(string[] args)
        {
            string manifest = args.Length > 0 ? Path.GetFullPath(args[0]) : FindManifest();
            if (manifest == null || !File.Exists(manifest)) { Console.Error.WriteLine("No Busbar.addin found; give its path as the first argument."); return 2; }
            XElement entry = XDocument.Load(manifest).Descendants("AddIn").FirstOrDefault(a => (string)a.Attribute("Type") == "Application");
            if (entry == null) { Console.Error.WriteLine("No <AddIn Type=\"Application\"> in " + manifest); return 2; }
            string dll = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(manifest), ((string)entry.Element("Assembly")).Trim()));
            string className = ((string)entry.Element("FullClassName")).Trim();

            // Dependencies already loaded by the host (RevitAPI, Newtonsoft.Json) are shared with the add-in; others load from its folder.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                string name = new AssemblyName(e.Name).Name, file = Path.Combine(Path.GetDirectoryName(dll), name + ".dll");
                return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name)
                       ?? (File.Exists(file) ? Assembly.LoadFrom(file) : null);
            };
            Console.WriteLine("Loading " + dll);
            addin = Assembly.LoadFrom(dll);

            var app = new Autodesk.Revit.ApplicationServices.Application();
            Document doc = app.NewProjectDocument(UnitSystem.Metric);
            uiapp = new UIApplication(app);
            uiapp.ActiveUIDocument = new UIDocument(doc);
            var uicapp = new UIControlledApplication(uiapp);

            var external = (IExternalApplication)Activator.CreateInstance(addin.GetType(className, true));
            Console.WriteLine("OnStartup: " + Guarded(() => external.OnStartup(uicapp)));
            PrintRibbon();

            var input = new PumpingReader(Console.In);
            Console.SetIn(input);  // the stand-in's questions read through it too, pumping forms while they wait
            while (true)
            {
                Console.Write("> ");
                string line = input.ReadLine(idle: true);
                if (line == null || line.Trim() == "quit") break;
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith("view "))
                {
                    // the user opens a view (Project Browser): it becomes the active view
                    View view = new FilteredElementCollector(uiapp.ActiveUIDocument.Document).OfClass(typeof(View)).Cast<View>().FirstOrDefault(v => v.Name == line.Substring(5));
                    if (view == null) Console.WriteLine("No view named '" + line.Substring(5) + "'.");
                    else uiapp.ActiveUIDocument.ActiveView = view;
                    continue;
                }
                AW.RibbonItem item = AW.ComponentManager.AllItems().FirstOrDefault(i => i.Text == line)
                                     ?? AW.ComponentManager.AllItems().FirstOrDefault(i => i.Name == line);
                Type command = item == null ? FindType(addin, line) : null;
                if (item != null) Click(item);
                else if (command != null) RunCommand(command);
                else { Console.WriteLine("No button or command class named '" + line + "'."); continue; }
                RunIdle();
                PrintElements(uiapp.ActiveUIDocument.Document);
            }
            Console.WriteLine("OnShutdown: " + Guarded(() => external.OnShutdown(uicapp)));
            return 0;
        }

        // ../src/bin/<Config>/net48/Busbar.addin, looked for upwards from the host's own folder (newest first).
        static string FindManifest()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var bin = new DirectoryInfo(Path.Combine(dir.FullName, "src", "bin"));
                if (bin.Exists)
                    return bin.GetFiles("Busbar.addin", SearchOption.AllDirectories).OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName;
            }
            return null;
        }

        static void PrintRibbon()
        {
            foreach (AW.RibbonTab tab in AW.ComponentManager.Ribbon.Tabs)
            {
                Console.WriteLine("Tab " + tab.Title);
                foreach (AW.RibbonPanel panel in tab.Panels)
                {
                    Console.WriteLine("  Panel " + panel.Source.Title);
                    foreach (AW.RibbonItem item in panel.Source.Items) PrintItem(item, "    ");
                }
            }
        }

        static void PrintItem(AW.RibbonItem item, string indent)
        {
            if (item is AW.RibbonSeparator) { Console.WriteLine(indent + "---"); return; }
            string target = item.RevitItem is PushButton pb ? " -> " + pb.ClassName : "";
            Console.WriteLine(indent + "[" + item.Text + "] " + item.RevitItem?.GetType().Name + (item.IsEnabled ? "" : " (disabled)") + target);
            if (item is AW.RibbonListButton list)
                foreach (AW.RibbonItem sub in list.Items) PrintItem(sub, indent + "  ");
        }

        // A click as Revit does it: UIElementActivated first, then the bound command.
        static void Click(AW.RibbonItem item)
        {
            if (!item.IsEnabled) { Console.WriteLine("'" + item.Text + "' is disabled."); return; }
            AW.ComponentManager.RaiseUIElementActivated(item);
            switch (item.RevitItem)
            {
                case SplitButton split:
                    if (split.CurrentButton != null) Run(split.CurrentButton);
                    break;
                case PushButton button:
                    var owner = AW.ComponentManager.AllItems().Select(i => i.RevitItem).OfType<SplitButton>().FirstOrDefault(s => s.GetItems().Contains(button));
                    if (owner != null && owner.IsSynchronizedWithCurrentItem) owner.CurrentButton = button;
                    Run(button);
                    break;
                case ComboBoxMember member:
                    var combo = AW.ComponentManager.AllItems().Select(i => i.RevitItem).OfType<Autodesk.Revit.UI.ComboBox>().First(c => c.GetItems().Contains(member));
                    combo.Current = member;
                    break;
                default:
                    if (item is AW.RibbonListButton list)
                        Console.WriteLine("Items: " + string.Join(", ", list.Items.Where(i => !(i is AW.RibbonSeparator)).Select(i => "[" + i.Text + "]")));
                    break;
            }
        }

        static void Run(PushButton button)
        {
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && SamePath(a.Location, button.AssemblyName))
                                ?? Assembly.LoadFrom(button.AssemblyName);
            Type type = assembly.GetType(button.ClassName);
            if (type == null) Console.WriteLine("The button's class " + button.ClassName + " is not in " + button.AssemblyName + ".");
            else RunCommand(type);
        }

        static void RunCommand(Type type)
        {
            Console.WriteLine("Running " + type.FullName);
            string message = "";
            Result result = Guarded(() =>
            {
                var command = (IExternalCommand)Activator.CreateInstance(type);
                return command.Execute(new ExternalCommandData { Application = uiapp }, ref message, new ElementSet());
            });
            Console.WriteLine("Result: " + result + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")"));
        }

        static Result Guarded(Func<Result> call)
        {
            try { return call(); }
            catch (Exception ex) { Console.WriteLine("External Tool Failure: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex)); return Result.Failed; }
        }

        static Type FindType(Assembly assembly, string name)
        {
            Type[] types;
            try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.FirstOrDefault(t => t.FullName == name && typeof(IExternalCommand).IsAssignableFrom(t));
        }

        static bool SamePath(string a, string b)
            => !string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(b) && string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.OrdinalIgnoreCase);

        // What Revit does when idle: raised external events, then posted commands, then the Idling event.
        static void RunIdle()
        {
            for (int round = 0; round < 10 && ExternalEvent.RunPending() + UIApplication.RunPostedCommands() > 0; round++) { }
            UIApplication.RaiseIdling();
        }

        // The document's elements, with what Revit shows of them: the active view, an element's colour in it, a view's filters.
        static void PrintElements(Document doc)
        {
            Console.WriteLine("Elements (active view " + doc.ActiveView?.Name + "):");
            foreach (Element e in new FilteredElementCollector(doc).WhereElementIsNotElementType())
            {
                Color colour = doc.ActiveView?.GetElementOverrides(e.Id).ProjectionLineColor;
                string shown = colour != null && colour.IsValid ? "\tcolour " + Rgb(colour) : "";
                if (e is View v && v.GetFilters().Count > 0)
                    shown += "\tfilters " + string.Join(", ", v.GetFilters().Select(f => doc.GetElement(f).Name + " " + Rgb(v.GetFilterOverrides(f).SurfaceForegroundPatternColor)));
                Console.WriteLine("  " + e.Id + "\t" + e.GetType().Name + "\t" + (e.Category?.Name ?? "-") + "\t" + e.Name + shown);
            }
        }

        static string Rgb(Color c) => c.Red + "," + c.Green + "," + c.Blue;

        // stdin read on a background thread; while waiting for a line the host pumps WinForms (and, at the command prompt, runs idle work).
        sealed class PumpingReader : TextReader
        {
            readonly BlockingCollection<string> lines = new BlockingCollection<string>();

            public PumpingReader(TextReader source)
            {
                new Thread(() =>
                {
                    string l;
                    while ((l = source.ReadLine()) != null) lines.Add(l);
                    lines.CompleteAdding();
                }) { IsBackground = true }.Start();
            }

            public override string ReadLine() => ReadLine(idle: false);

            public string ReadLine(bool idle)
            {
                while (true)
                {
                    if (lines.TryTake(out string line, 20)) return line;
                    if (lines.IsCompleted) return null;
                    if (Forms.Application.OpenForms.Count > 0) Forms.Application.DoEvents();
                    if (idle) RunIdle();
                }
            }
        }
    }
}
