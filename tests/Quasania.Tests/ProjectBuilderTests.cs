/*
 * Writes a small custom project into a temp folder and checks that it can be compiled. The project
 * holds partial Strategy and Indicator bases, a Momentum indicator marked [DrawableClass], and a
 * Crossing strategy whose OnBarUpdate body a test can replace. The constructor points the shared
 * SystemOptions at the folder. Tests then either load it into a ProjectBuilder to generate wrapper
 * code and compile with Roslyn, or compile it through the BuildController singleton. Because these
 * are process-wide singletons, the class sits in the "Settings database" collection, which xUnit
 * never runs in parallel with the collection's other classes.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Emit;
using Quasania.Core.Controllers;
using Quasania.Core.Controllers.Project;

namespace Quasania.Tests
{
    /// <summary>
    /// The custom project compile (J31) on a small custom project written to a temp folder: the
    /// Strategy/Indicator bases, one [DrawableClass] indicator and one strategy.
    /// </summary>
    [Collection("Settings database")]
    public class ProjectBuilderTests : IDisposable
    {
        /// <summary>
        /// The generated method must match this text exactly. Its parameters after Input mirror
        /// Momentum's two [QuasaniaProperty] properties, Period and View, followed by an optional
        /// ScriptOptions.
        /// </summary>
        private const string MomentumWrapper = "public Momentum Momentum(ISeries<double> Input, int Period, Momentum.Mode View, ScriptOptions Options = null)";

        private readonly string _folder = Path.Combine(Path.GetTempPath(), "quasania-custom-" + Guid.NewGuid().ToString("N"));

        public ProjectBuilderTests()
        {
            // Both bases are declared partial, so wrapper methods generated into Momentum.cs can
            // add members to them.
            Write("Strategies/Strategy.cs", @"using Quasania.Core.DataCalc;
using Quasania.Custom.Indicators;

namespace Quasania.Custom.Strategies
{
    public partial class Strategy : StrategyBase
    {
        private readonly Indicator _indicator;

        public Strategy()
        {
            _indicator = new Indicator { Parent = this };
        }
    }
}
");
            Write("Indicators/Indicator.cs", @"using Quasania.Core.DataCalc;

namespace Quasania.Custom.Indicators
{
    public partial class Indicator : IndicatorBase
    {
    }
}
");
            // Value is 0 for the first Period bars, then compares the current input with the input
            // Period bars back. With Period 3 in Ratio mode, 12 now against 10 three bars ago
            // gives 1.2.
            Write("Indicators/Momentum.cs", @"using Quasania.Chart.Interfaces;
using Quasania.Core.Attributes;
using Quasania.Core.DataCalc;
using Quasania.Core.Enums;
using Quasania.Custom.Indicators.Default;

namespace Quasania.Custom.Indicators.Default
{
    [DrawableClass]
    public class Momentum : Indicator
    {
        public enum Mode { Difference, Ratio }

        [QuasaniaProperty]
        public int Period { get; set; }

        [QuasaniaProperty]
        public Mode View { get; set; }

        public Series<double> Value { get; set; }

        public override void OnStateChanged()
        {
            if (State == State.DataLoaded)
            {
                Value = new Series<double>();
                AddSeries(Value);
            }
        }

        public override void OnBarUpdate()
        {
            Value[0] = CurrentBar < Period ? 0 : View == Mode.Ratio ? Input[0] / Input[Period] : Input[0] - Input[Period];
        }
    }
}
");
            // The default body calls Momentum as a method, which resolves only once a Momentum
            // wrapper exists on Strategy.
            WriteStrategy("Momentum(Close, 3, Quasania.Custom.Indicators.Default.Momentum.Mode.Ratio);");
            Directory.CreateDirectory(Path.Combine(_folder, "Dependencies"));
            // These settings are shared through the SystemOptions singleton and are set again by
            // each test's constructor.
            SystemOptions.Instance.PathToProject = _folder;
            SystemOptions.Instance.PathToProjectDll = null;
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void GenerateCode_AppendsWrappersThatCompile_ASecondRunLeavesOneSet()
        {
            ProjectBuilder builder = Load();
            // The generated text is read after the first run, so the second run's output can be
            // compared with it.
            builder.GenerateCode();
            string generated = File.ReadAllText(Path.Combine(_folder, "Indicators/Momentum.cs"));

            // A fresh builder runs over the already modified file; generation must see its own
            // earlier output and not append a second set.
            Load().GenerateCode();

            // One wrapper on Indicator and one on Strategy; the second run writes the same file.
            Assert.Equal(2, Regex.Matches(generated, Regex.Escape(MomentumWrapper)).Count);
            Assert.Equal(generated, File.ReadAllText(Path.Combine(_folder, "Indicators/Momentum.cs")));
            Assert.True(builder.Compile("1.0.0.0").Success);
        }

        [Fact]
        public void BuildController_CompilesTheProjectAndListsItsStrategy()
        {
            // CompileDebug is set on the shared SystemOptions instance before compiling.
            SystemOptions.Instance.CompileDebug = true;

            Assert.True(BuildController.Instance.Compile());

            // Only Crossing is listed, not the Strategy base it derives from.
            Type strategy = Assert.Single(BuildController.Instance.Strategies);
            Assert.Equal("Quasania.Custom.Strategies.Default.Crossing", strategy.FullName);
            Assert.Same(BuildController.Instance.CustomAssembly, strategy.Assembly);
            string dll = Path.Combine(_folder, "bin", "Quasania.Custom.dll");
            Assert.True(File.Exists(dll));
            // CompileDebug builds without optimisations.
            Assert.True(Assembly.Load(File.ReadAllBytes(dll)).GetCustomAttribute<DebuggableAttribute>()?.IsJITOptimizerDisabled);
        }

        [Fact]
        public void Compile_SyntaxError_FailsWithTheErrorsFileAndLine()
        {
            WriteStrategy("int x = ;");
            string dll = Path.Combine(_folder, "bin", "Quasania.Custom.dll");

            EmitResult result = Load().Compile("1.0.0.0");

            Assert.False(result.Success);
            Diagnostic error = result.Diagnostics.First(d => d.Severity == DiagnosticSeverity.Error);
            FileLinePositionSpan span = error.Location.GetLineSpan();
            Assert.Equal(Path.Combine(_folder, "Crossing.cs"), span.Path);
            // GetLineSpan counts lines from zero, hence the + 1.
            Assert.Equal(9, span.StartLinePosition.Line + 1);
            // A failed compile leaves no DLL behind in the fresh folder.
            Assert.False(File.Exists(dll));
        }

        private ProjectBuilder Load()
        {
            ProjectBuilder builder = new ProjectBuilder();
            // The arguments are the project folder, the assembly name, the configuration and the
            // output DLL path that the tests check.
            builder.Load(_folder, "Quasania.Custom", "Release", Path.Combine(_folder, "bin", "Quasania.Custom.dll"));
            return builder;
        }

        private void WriteStrategy(string onBarUpdate)
        {
            Write("Crossing.cs", @"using Quasania.Custom.Indicators.Default;

namespace Quasania.Custom.Strategies.Default
{
    public class Crossing : Strategy
    {
        public override void OnBarUpdate()
        {
            " + onBarUpdate + @"
        }
    }
}
");
        }

        private void Write(string path, string text)
        {
            string file = Path.Combine(_folder, path);
            // Creates subfolders such as Strategies and Indicators as they are needed.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
        }
    }
}
