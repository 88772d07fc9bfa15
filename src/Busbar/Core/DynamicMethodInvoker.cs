/*
 * Runs a public method of RevitLineManager, chosen by name, when Revit raises the external event,
 * and hands the return value or error to an awaiting caller through a TaskCompletionSource. The
 * caller sets MethodName and Parameters and takes TaskSource.Task before raising the event.
 * Execute builds a new RevitLineManager for the current UIApplication on each call.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using System;
using System.Security.Policy;
using System.Threading.Tasks;

namespace Busbar_2025.Commands
{
    public class DynamicMethodInvoker : IExternalEventHandler
    {
        #region INIT

        public UIApplication UiApp { get; set; }
        public string MethodName { get; set; }
        public object[] Parameters { get; set; }

        private TaskCompletionSource<object> taskSource;
        public TaskCompletionSource<object> TaskSource
        {
            // Once the current task has finished, the next read creates a fresh source, so a
            // result reaches only callers that obtained the task before completion.
            get
            {
                // Eğer mevcut görev tamamlandıysa, yeni bir görev nesnesi oluştur
                if (taskSource == null || taskSource.Task.IsCompleted)
                {
                    taskSource = new TaskCompletionSource<object>();
                }
                return taskSource;
            }
        }
        #endregion

        #region METHODS
        public void Execute(UIApplication app)
        {
            UiApp = app;
            RevitLineManager revitLineManager = new RevitLineManager(UiApp);
            var method = typeof(RevitLineManager).GetMethod(MethodName);

            if (method != null)
            {
                try
                {
                    // An exception thrown inside the invoked method arrives wrapped in a
                    // TargetInvocationException, and the task faults with that wrapper.
                    var result = method.Invoke(revitLineManager, Parameters);
                    TaskSource.SetResult(result);
                }
                catch (Exception ex)
                {
                    TaskSource.SetException(ex);
                }
            }
            else
            {
                TaskSource.SetException(new Exception("Method not found"));
            }
        }

        public string GetName()
        {
            return "Dynamic Method Invoker";
        }
        #endregion
    }
}
