using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Busbar_2025.Commands;
using Busbar_2025.Commands.App.UI;
using Busbar_2025.UserForms;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Busbar.Tests")]

namespace Busbar_2025
{
    public class App : IExternalApplication
    {
        public static Document doc;
        public static UIApplication uiapp;
        public static UIControlledApplication uiapp2;
        public static PlugIn_User user_Informations = new PlugIn_User();
        public static string userName_ = Environment.UserName;
        public static string revitversion;
        public static string selectedproduct;
        public static int count;
        public static string Client_Name;
        public static List<Busbar_PlugIn_Product_Heights_By_Conductors> busbarProductsConductorSpesifications = new List<Busbar_PlugIn_Product_Heights_By_Conductors>();
        public static bool drawing;
        public static string Video;
        public static string Guide;

        private static InstanceUpdater instanceUpdater;
        private static DuctUpdater ductUpdater;

        public Result OnStartup(UIControlledApplication application)
        {
            uiapp2 = application;
            revitversion = application.ControlledApplication.VersionNumber;

            Helper.Get_PlugIn_Info();
            ImportantJsons.GetProductInformations();
            Helper.CheckFiles();
            ImportantJsons.InterfaceButtons();
            ImportantJsons.GetInformations();
            user_Informations = GetUserInformations.GetFullUserInfo();
            Commands.App.Version.VersionCheck();

            try
            {
                new CreateInterface(application).CreateI();
            }
            catch (Exception error)
            {
                LineProps.TaskDialog(TaskDialogIcon.TaskDialogIconInformation, Language.Query("Information"), error.ToString(), Language.Query("Copyrights © 2024 All Rights Reserved by VELVEREN Inc."));
            }

            instanceUpdater = new InstanceUpdater(application.ActiveAddInId);
            UpdaterRegistry.RegisterUpdater(instanceUpdater);
            UpdaterRegistry.AddTrigger(instanceUpdater.GetUpdaterId(), new ElementClassFilter(typeof(FamilyInstance)), Element.GetChangeTypeElementAddition());
            ductUpdater = new DuctUpdater(application.ActiveAddInId);
            UpdaterRegistry.RegisterUpdater(ductUpdater);
            UpdaterRegistry.AddTrigger(ductUpdater.GetUpdaterId(), new ElementClassFilter(typeof(Autodesk.Revit.DB.Mechanical.Duct)), Element.GetChangeTypeElementAddition());
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            if (instanceUpdater != null)
                UpdaterRegistry.UnregisterUpdater(instanceUpdater.GetUpdaterId());
            if (ductUpdater != null)
                UpdaterRegistry.UnregisterUpdater(ductUpdater.GetUpdaterId());
            return Result.Succeeded;
        }
    }
}
