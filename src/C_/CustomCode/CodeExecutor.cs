/*
 * Compiles a string of C# source in memory with the CodeDOM C# provider and runs one static method
 * from the result, passing it the Revit external command data. The compiler gets a fixed list of
 * framework and Revit assemblies plus this add-in's own assembly, so the source can use types from
 * all of them. Compile errors are joined into one task dialog instead of being thrown, and in that
 * case nothing is run.
 */
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;

namespace Busbar_2019_2020_2021.Commands
{
    class CodeExecutor
    {
        public static void ExecuteCode(string code, string _namespace, string classname, string voidname, Autodesk.Revit.UI.ExternalCommandData commandData)
        {
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = false;
            // Generating in memory with no executable makes the result available as a loaded
            // assembly through CompiledAssembly below.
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
                // Referencing the add-in's own assembly lets the compiled source use its types; if
                // the location cannot be read, the exception text is shown and compilation goes on
                // without that reference.
                parameters.ReferencedAssemblies.Add(typeof(CodeExecutor).Assembly.Location);
            }
            catch (Exception ex)
            {
                LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), ex.ToString(),
                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            parameters.ReferencedAssemblies.Add("System.Xml.Linq.dll");
            parameters.ReferencedAssemblies.Add("System.Core.dll");
            CompilerResults results = codeProvider.CompileAssemblyFromSource(parameters, code);
            if (results.Errors.HasErrors)
            {
                // Each CompilerError becomes text through ToString, and the texts are joined one
                // per line.
                LineProps.TaskDialog(Autodesk.Revit.UI.TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), string.Join(Environment.NewLine, System.Linq.Enumerable.Cast<CompilerError>(results.Errors)),
                    Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }
            else
            {
                // The type is found by namespace plus class name and the method by name alone;
                // Invoke gets a null target, so the method must be static and take one argument
                // that accepts ExternalCommandData.
                Type t = results.CompiledAssembly.GetType(_namespace + "." + classname);
                System.Reflection.MethodInfo m = t.GetMethod(voidname);
                object[] arguments = new object[] { commandData };
                m.Invoke(null, arguments);
            }
        }
    }
}
