/*
 * Turns startup command-line switches into a set of bit flags plus a separate multiple-instance
 * boolean, which three query methods then read to decide how startup looks. Each argument is
 * normalised by stripping dashes and slashes and lowercasing, then matched against one-letter
 * codes. Matching flags are OR-ed into shared state, so ParseCommandLineArguments must run before
 * the queries for them to see anything.
 */
using System;

using System.Linq;
using System.Collections.Generic;

using Intuit.Dalvevik.Map.Extensions;

namespace ObviLio.Helpers
{
    public class AppLoadHelper
    {
        #region Private Constants

        private const string ScheduleUpdateArgs = "b";
        private const string UpdateArgs = "k";
        private const string SilentStartupArgs = "s";
        private const string IsHelperAppArgs = "x";
        private const string IsHyperModeArgs = "z";
        private const string MultipleInstanceArgs = "m";

        #endregion

        #region CommandLineArgumentSwitches

        /// <summary>
        /// Update is 3, so it carries both the SilentStartup and ScheduleUpdate bits; HyperMode is
        /// 5, which is the SilentStartup bit plus the IsHelperApp bit, so it has no bit of its own.
        /// </summary>
        [Flags]
        public enum CommandLineArgumentSwitches
        {
            Normal = 0,
            SilentStartup = 1 << 0,
            ScheduleUpdate = 1 << 1,
            Update = ScheduleUpdate | SilentStartup,
            IsHelperApp = 1 << 2,
            HyperMode = 5
        }

        #endregion

        #region Private Variables

        /// <summary>
        /// Starts as Normal (0) and is only ever OR-ed into, never cleared, so a second parse call
        /// adds to the first one's flags.
        /// </summary>
        private CommandLineArgumentSwitches loadedArguments;

        #endregion

        #region Constructors

        public AppLoadHelper()
        {
            this.IsMultipleInstance = false;
        }

        #endregion

        #region Public Properties

        public bool IsMultipleInstance { get; set; }

        #endregion

        #region Public Methods

        public void ParseCommandLineArguments(IEnumerable<string> args)
        {
            // Arguments that match no code fall to the default case and are ignored; a null
            // element would throw inside CleanArgument. Example: "/K" becomes "k" and sets both
            // bits of Update.
            foreach (var arg in args.Select(CleanArgument)) {
                switch (arg) {
                    case ScheduleUpdateArgs:
                        this.loadedArguments |= CommandLineArgumentSwitches.ScheduleUpdate;
                        break;
                    case UpdateArgs:
                        this.loadedArguments |= CommandLineArgumentSwitches.Update;
                        break;
                    case SilentStartupArgs:
                        this.loadedArguments |= CommandLineArgumentSwitches.SilentStartup;
                        break;
                    case IsHelperAppArgs:
                        this.loadedArguments |= CommandLineArgumentSwitches.IsHelperApp;
                        break;
                    case IsHyperModeArgs:
                        // Because HyperMode is 5, "z" also sets the SilentStartup bit, the same
                        // bit "s" sets.
                        this.loadedArguments |= CommandLineArgumentSwitches.HyperMode;
                        break;
                    // This switch sets the property rather than a flag, so it changes none of the
                    // three query results.
                    case MultipleInstanceArgs:
                        this.IsMultipleInstance = true;
                        break;
                    default:
                        // NOOP
                        break;
                }
            }
        }

        public bool ShouldShowSplashScreen()
        {
            return !loadedArguments.Has(CommandLineArgumentSwitches.SilentStartup) &&
                !loadedArguments.Has(CommandLineArgumentSwitches.Update) &&
                !loadedArguments.Has(CommandLineArgumentSwitches.ScheduleUpdate);
        }

        public bool ShouldShowMainWindow()
        {
            return !loadedArguments.Has(CommandLineArgumentSwitches.ScheduleUpdate);
        }

        public bool IsPathRunning()
        {
            return this.loadedArguments.Has(CommandLineArgumentSwitches.Update);
        }

        #endregion

        #region Private Methods

        private string CleanArgument(string arg)
        {
            // Every '-' and '/' is removed, not only a leading one, so "--S", "/s" and "s-" all
            // become "s".
            return arg.Replace("-", string.Empty).Replace("/", string.Empty).ToLower();
        }

        #endregion
    }
}
