using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CodeAnalysis.Emit;
using Quasania.Core.Classes;
using Quasania.Core.Controllers.Project;
using Quasania.Core.DataCalc;

namespace Quasania.Core.Controllers
{
    /// <summary>
    /// Compiles the user's custom project (the CstPrjPath option) with ProjectBuilder and holds the
    /// loaded result, whose strategies and indicators the terminal lists.
    /// </summary>
    public class BuildController
    {
        #region Fields

        private const string DefaultAssemblyName = "Quasania.Custom";

        private static BuildController _instance;

        private readonly object _syncRoot = new object();

        private Assembly _customAssembly;

        #endregion

        #region Properties

        public static BuildController Instance => _instance ??= new BuildController();

        /// <summary>
        /// The custom project's assembly: the last one compiled, else the one an earlier compile
        /// left at the output path; null when there is none.
        /// </summary>
        public Assembly CustomAssembly
        {
            get
            {
                if (_customAssembly == null && File.Exists(OutputPath))
                {
                    _customAssembly = Assembly.Load(File.ReadAllBytes(OutputPath));
                }
                return _customAssembly;
            }
        }

        /// <summary>
        /// The strategies of the custom assembly: its non-abstract types built on the project's
        /// Strategy class (the StrategyBase types other than Strategy itself).
        /// </summary>
        public List<Type> Strategies => CustomAssembly?.GetTypes()
            .Where(type => type.IsSubclassOf(typeof(StrategyBase)) && type.BaseType != typeof(StrategyBase) && !type.IsAbstract)
            .ToList() ?? new List<Type>();

        /// <summary>
        /// Whether the terminal's user (the first row of Users) asked for a compile at start.
        /// </summary>
        public bool CompileOnStart
        {
            get
            {
                using (var context = Session.Instance.DbContextFactory.GetContext())
                {
                    return context.Users.OrderBy(user => user.Id).FirstOrDefault()?.CompileOnStart == true;
                }
            }
        }

        /// <summary>
        /// The CstPrjDllPath option, or bin/Quasania.Custom.dll in the project folder when it is empty.
        /// </summary>
        public string OutputPath
        {
            get
            {
                SystemOptions options = SystemOptions.Instance;
                if (!string.IsNullOrEmpty(options.PathToProjectDll))
                {
                    return options.PathToProjectDll;
                }
                return string.IsNullOrEmpty(options.PathToProject) ? null : Path.Combine(options.PathToProject, "bin", DefaultAssemblyName + ".dll");
            }
        }

        #endregion

        #region Constructor

        protected BuildController()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Generates the indicator wrappers in the project's files, compiles the project (Debug when
        /// CompileDebug is set, else Release) to the output path and loads the result. On failure the
        /// errors go to the log and the assembly loaded before stays.
        /// </summary>
        public bool Compile()
        {
            lock (_syncRoot)
            {
                try
                {
                    SystemOptions options = SystemOptions.Instance;
                    string outputPath = OutputPath ?? throw new InvalidOperationException("No custom project folder (CstPrjPath) is set.");

                    ProjectBuilder builder = new ProjectBuilder();
                    builder.Load(options.PathToProject, Path.GetFileNameWithoutExtension(outputPath), options.CompileDebug ? "Debug" : "Release", outputPath);
                    builder.GenerateCode();

                    // Build number: days since 2000, revision: seconds of the day / 2 (as "1.0.*").
                    DateTime now = DateTime.Now;
                    EmitResult result = builder.Compile($"1.0.{(now.Date - new DateTime(2000, 1, 1)).Days}.{(int)now.TimeOfDay.TotalSeconds / 2}");
                    if (!result.Success)
                    {
                        builder.PrintErrors();
                        return false;
                    }

                    _customAssembly = Assembly.Load(File.ReadAllBytes(outputPath));
                    return true;
                }
                catch (Exception ex)
                {
                    LogController.Print("The custom project could not be compiled: " + ex.Message);
                    return false;
                }
            }
        }

        #endregion
    }
}
