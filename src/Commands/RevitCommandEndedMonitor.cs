using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;

namespace Busbar_2025.Commands
{
    /// <summary>Raises <see cref="CommandEnded"/> once, when Revit is idle again after the command that was running.</summary>
    public class RevitCommandEndedMonitor
    {
        private readonly UIApplication uiApplication;

        public event EventHandler CommandEnded;

        public RevitCommandEndedMonitor(UIApplication uiApplication)
        {
            this.uiApplication = uiApplication;
            uiApplication.Idling += OnIdling;
        }

        private void OnIdling(object sender, IdlingEventArgs e)
        {
            uiApplication.Idling -= OnIdling;
            CommandEnded?.Invoke(this, EventArgs.Empty);
        }
    }
}
