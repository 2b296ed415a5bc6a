/*
 * Main checks the config file and its Source, then builds one ImportParameter that every
 * controller of the run shares. It hands each controller to run, which subscribes the static
 * handlers before any work starts; onChanged folds every event's ids into the two static counters.
 * The source connections are disposed in finally. The config is saved only when all controllers
 * return without throwing, so a failed run keeps the old last ids for the next attempt.
 */
using System;
using System.IO;
using Agent.Models;
using Ralderex.Agent.Controllers;
using Ralderex.Agent.Properties;

namespace Ralderex.Agent
{
    /// <summary>
    /// One sync run: loads the config, runs the controllers of its Source in order, each Import
    /// then Export, and writes the highest last ids back so the next run resumes from them.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// This is static so that run can build the tracker manager from the same parameter that
        /// Main created.
        /// </summary>
        private static ImportParameter param;
        /// <summary>
        /// The counter starts from the config's stored value and is only raised, never lowered, by
        /// onChanged.
        /// </summary>
        private static int lastPatientId;
        private static int lastDoctorId;

        public static int Main(string[] args)
        {
            // With no argument, agent.config is looked up relative to the working directory.
            string configFile = args.Length > 0 ? args[0] : "agent.config";
            Console.WriteLine("{0} {1}", Settings.Default.AppName, Settings.Default.BuildVersion);
            // A missing config ends the run with exit code 1 before anything is opened.
            if (!File.Exists(configFile))
            {
                Console.WriteLine("Config file {0} not found", configFile);
                return 1;
            }
            ConnectionConfig config = ConnectionConfig.Load(configFile);
            // The comparison is exact and case-sensitive, so "lots" or "z" is rejected with exit
            // code 1.
            if (config.Source != "Ralderex" && config.Source != "Lots" && config.Source != "Z")
            {
                Console.WriteLine("Unknown source {0}: Ralderex, Lots or Z", config.Source);
                return 1;
            }

            lastPatientId = config.LastPatientId;
            lastDoctorId = config.LastDoctorId;
            Directory.CreateDirectory("logs");
            // The parameter is built only after the config checks pass, so a rejected run opens no
            // connections.
            param = config.CreateImportParameter();
            try
            {
                if (config.Source == "Ralderex")
                {
                    RalderexFacilityDoctorController facilityDoctor = new RalderexFacilityDoctorController(param);
                    // The facility and doctor controller runs first because its doctors,
                    // facilities and forms are copied into param before the next controllers run.
                    run(facilityDoctor, null);
                    param.Doctors = facilityDoctor.doctors;
                    param.Facilities = facilityDoctor.facilities;
                    // This replaces the empty dictionary that the ImportParameter constructor
                    // created.
                    param.Formulations = facilityDoctor.forms;
                    run(new RalderexDrugController(param), null);
                    run(new RalderexPatientController(param), null);
                    RalderexScriptController scripts = new RalderexScriptController(param);
                    // The method group becomes run's Action<int>, so every script number that PPP
                    // still tracks is fed back into this controller's Import.
                    run(scripts, scripts.Import);
                }
                else if (config.Source == "Lots")
                {
                    run(new LotsFacilityController(param), null);
                    run(new LotsDoctorController(param), null);
                    run(new LotsPatientController(param), null);
                    LotsScriptController scripts = new LotsScriptController(param);
                    run(scripts, scripts.Import);
                }
                else
                {
                    run(new ZFacilityController(param), null);
                    run(new ZDoctorController(param), null);
                    run(new ZPatientController(param), null);
                    ZScriptController scripts = new ZScriptController(param);
                    run(scripts, scripts.Import);
                }
            }
            finally
            {
                // Each connection is checked for null because a given source may leave any of them
                // unset in param.
                if (param.lotsconn != null)
                {
                    param.lotsconn.Dispose();
                }
                if (param.zconn != null)
                {
                    param.zconn.Dispose();
                }
                if (param.engine != null)
                {
                    param.engine.Dispose();
                }
            }

            // This point is reached only when no controller threw, since Main has no catch.
            config.LastPatientId = lastPatientId;
            config.LastDoctorId = lastDoctorId;
            config.Save(configFile);
            return 0;
        }

        /// <summary>
        /// importScript, for a script controller: each script that PPP still tracks is imported by
        /// number before the Export, so tracked scripts are refreshed.
        /// </summary>
        private static void run(DataBaseController controller, Action<int> importScript)
        {
            // Subscribing before Import means progress from Import, from the tracker imports and
            // from Export all reaches onChanged.
            controller.Changed += onChanged;
            controller.Completed += onCompleted;
            controller.Import();
            if (importScript != null)
            {
                PPPScriptTrackerManager trackers = new PPPScriptTrackerManager(param);
                foreach (PPPScriptTracker tracker in trackers.GetAllNotCeasedScripts())
                {
                    importScript(tracker.ScriptNumber);
                }
            }
            // Export runs last, after both the general import and any per-number imports.
            controller.Export();
        }

        private static void onChanged(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if a controller raises Changed with any other
            // EventArgs type.
            PAgentEventArgs args = (PAgentEventArgs)e;
            Console.WriteLine(args.Message);
            // Worked example: with lastPatientId at 500, an event carrying 0 keeps 500, and one
            // carrying 620 raises it to 620.
            lastPatientId = Math.Max(lastPatientId, args.LastPatientId);
            lastDoctorId = Math.Max(lastDoctorId, args.LastDoctorId);
        }

        private static void onCompleted(object sender, EventArgs e)
        {
            Console.WriteLine("Completed");
        }
    }
}
