/*
 * Runs a RevitLineManager method chosen by name when Revit raises this external event, and reports
 * the outcome through a TaskCompletionSource that waiting code can await. MethodName and
 * Parameters must be set before the event is raised, and Execute builds a fresh RevitLineManager
 * from the UIApplication on each run.
 */
using Autodesk.Revit.UI;
using System.Reflection;

using System.Threading.Tasks;

namespace Busbar_2019_2020_2021.Commands
{
    public class DynamicMethodInvoker : IExternalEventHandler
    {
        public UIApplication UiApp { get; set; }
        public string MethodName { get; set; }
        public object[] Parameters { get; set; }

        private TaskCompletionSource<object> taskSource;
        public TaskCompletionSource<object> TaskSource
        {
            get
            {
                // A new source is made only when none exists or the last one has finished, so a
                // caller that reads the task before raising the event gets the same source that
                // Execute later completes.
                if (taskSource == null || taskSource.Task.IsCompleted)
                {
                    taskSource = new TaskCompletionSource<object>();
                }
                return taskSource;
            }
        }

        public void Execute(UIApplication app)
        {
            UiApp = app;
            RevitLineManager revitLineManager = new RevitLineManager(UiApp);
            MethodInfo methodInfo = typeof(RevitLineManager).GetMethod(MethodName);

            if (methodInfo != null)
            {
                try
                {
                    // Reflection wraps an exception thrown by the called method in a
                    // TargetInvocationException, and that wrapper is what faults the task.
                    object result = methodInfo.Invoke(revitLineManager, Parameters);

                    TaskSource.SetResult(result);
                }
                catch (System.Exception ex)
                {
                    TaskSource.SetException(ex);
                }
            }
            else
            {
                // A name with no public method on RectangularLineManager faults the task instead
                // of leaving it pending.
                TaskSource.SetException(new System.Exception("Method not found"));
            }
        }

        public string GetName()
        {
            return "Dynamic Method Invoker";
        }
    }
}
