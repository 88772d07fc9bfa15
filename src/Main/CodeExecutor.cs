using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace Busbar_2025.Commands
{
    internal class CodeExecutor
    {
        public static void ExecuteCode(string code, string _namespace, string classname, string voidname, ExternalCommandData commandData)
        {
            CSharpCodeProvider provider = new CSharpCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = false; 
            parameters.GenerateInMemory = true; 
            parameters.ReferencedAssemblies.Add("System.IO.Compression.FileSystem.dll");
            parameters.ReferencedAssemblies.Add("AdWindows.dll");
            parameters.ReferencedAssemblies.Add("Microsoft.CSharp.dll");
            parameters.ReferencedAssemblies.Add("Newtonsoft.Json.dll");
            parameters.ReferencedAssemblies.Add("RevitAPI.dll");
            parameters.ReferencedAssemblies.Add("RevitAPIUI.dll");
            parameters.ReferencedAssemblies.Add("System.dll");
            try
            {
                parameters.ReferencedAssemblies.Add(typeof(CodeExecutor).Assembly.Location);
            }
            catch (Exception e)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), e.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            parameters.ReferencedAssemblies.Add("System.Xml.Linq.dll");
            parameters.ReferencedAssemblies.Add("System.Core.dll");
            CompilerResults results = provider.CompileAssemblyFromSource(parameters, code);
            if (results.Errors.HasErrors)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), string.Join(Environment.NewLine, results.Errors.Cast<CompilerError>()), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
                return;
            }
            else
            {
                var type = results.CompiledAssembly.GetType($"{_namespace}.{classname}");
                var method = type.GetMethod(voidname);
                object[] parameterArray = new object[] { commandData };
                method.Invoke(null,parameterArray);
            }
        }
    }
}
