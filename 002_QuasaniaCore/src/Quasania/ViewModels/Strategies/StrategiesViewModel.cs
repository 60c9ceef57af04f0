using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Quasania.Core.Attributes;
using Quasania.Core.Classes;
using Quasania.Core.Controllers;
using Quasania.Core.DataCalc;
using Quasania.Core.DataProviders.Common;
using Quasania.Core.Interfaces;
using Quasania.Core.ViewModels;
using Quasania.ViewModels.Strategies.Executor;

namespace Quasania.ViewModels.Strategies
{
    /// <summary>
    /// The main window's Strategies tab: the strategy types of the custom project (the compiled
    /// one, else the default) and of the other assemblies, a strategy of the chosen type with its
    /// defaults, whose data series and parameters the tab edits, and the dates and capital of a
    /// run. The parameters are the strategy's [QuasaniaProperty] properties; presets store them.
    /// </summary>
    public class StrategiesViewModel : ViewModelBase
    {
        #region Fields

        private readonly Assembly _defaultCustomAssembly;
        private readonly Assembly[] _otherAssemblies;
        private List<Type> _strategyTypes = new List<Type>();
        private Type _selectedType;
        private StrategyBase _strategy;

        #endregion

        #region Constructor

        public StrategiesViewModel(Assembly defaultCustomAssembly, params Assembly[] otherAssemblies)
        {
            _defaultCustomAssembly = defaultCustomAssembly;
            _otherAssemblies = otherAssemblies;
            LoadStrategyTypes();
        }

        #endregion

        #region Properties

        public List<Type> StrategyTypes
        {
            get => _strategyTypes;
            private set
            {
                _strategyTypes = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Choosing a type makes a strategy of it with its defaults, on the series chosen before.
        /// </summary>
        public Type SelectedType
        {
            get => _selectedType;
            set
            {
                if (value == null || value == _selectedType)
                {
                    return;
                }
                _selectedType = value;
                StrategyBase strategy = (StrategyBase)Activator.CreateInstance(value);
                new StrategyRunner(null).SetDefaults(strategy, _strategy?.DataSeriesSeriesParams);
                OnPropertyChanged();
                Strategy = strategy;
            }
        }

        public StrategyBase Strategy
        {
            get => _strategy;
            private set
            {
                _strategy = value;
                OnPropertyChanged();
            }
        }

        public List<string> ParameterNames => GetParameterProperties(_strategy?.GetType()).Select(p => p.Name).ToList();

        public DateTime From { get; set; } = DateTime.Today.AddMonths(-1);

        public DateTime To { get; set; } = DateTime.Today;

        public double StartingCapital { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Lists the strategy types again (after a compile); the chosen type stays chosen by name.
        /// </summary>
        public void LoadStrategyTypes()
        {
            StrategyTypes = GetStrategyTypes(new[] { BuildController.Instance.CustomAssembly ?? _defaultCustomAssembly }.Concat(_otherAssemblies).ToArray());
            SelectedType = StrategyTypes.FirstOrDefault(t => t.FullName == _selectedType?.FullName) ?? StrategyTypes.FirstOrDefault();
        }

        /// <summary>
        /// Connects the connection of the strategy's series when it is not connected, and makes an
        /// executor that runs a new strategy of the chosen type with the current parameters on that
        /// series, its bars asked from the connection between From and To.
        /// </summary>
        public async Task<ExecutorItemViewModel> CreateExecutorAsync()
        {
            DataSeriesParams series = _strategy?.DataSeriesSeriesParams;
            if (series?.Instrument == null || Session.Instance.GetConnection(series.Instrument.ConnectionId) is not ConnectionBase connection)
            {
                throw new InvalidOperationException("Choose the strategy's data series first.");
            }
            if (!connection.IsConnected && !await connection.Connect())
            {
                throw new InvalidOperationException(connection.Name + " is not connected.");
            }

            Dictionary<string, object> parameters = GetParameters(_strategy);
            StrategyRunner runner = new StrategyRunner(StrategyRunner.FromConnection(connection.Client, From, To)) { StartingCapital = StartingCapital };
            StrategyBase strategy = (StrategyBase)Activator.CreateInstance(_strategy.GetType());
            // The defaults give the strategy its name before the run.
            runner.SetDefaults(strategy, series);
            return new ExecutorItemViewModel(strategy, series, runner, s => SetParameters(s, parameters));
        }

        /// <summary>
        /// The strategies of the assemblies that can be made: the non-abstract StrategyBase types
        /// with a public parameterless constructor that no other of them is built on (so the
        /// Strategy and StrategyExtension bases are left out).
        /// </summary>
        public static List<Type> GetStrategyTypes(params Assembly[] assemblies)
        {
            List<Type> types = assemblies.Where(a => a != null)
                .SelectMany(a => a.GetTypes())
                .Where(t => t.IsSubclassOf(typeof(StrategyBase)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .ToList();
            return types.Where(t => !types.Any(other => other.BaseType == t)).ToList();
        }

        public static Dictionary<string, object> GetParameters(StrategyBase strategy)
        {
            return GetParameterProperties(strategy.GetType()).ToDictionary(p => p.Name, p => p.GetValue(strategy));
        }

        /// <summary>
        /// Sets the parameters the strategy has; a value of another type (read back from a
        /// preset's JSON) is converted to the property's type.
        /// </summary>
        public static void SetParameters(StrategyBase strategy, IDictionary<string, object> parameters)
        {
            foreach (PropertyInfo property in GetParameterProperties(strategy.GetType()))
            {
                if (parameters.TryGetValue(property.Name, out object value))
                {
                    property.SetValue(strategy, value == null || property.PropertyType.IsInstanceOfType(value)
                        ? value
                        : JToken.FromObject(value).ToObject(property.PropertyType));
                }
            }
        }

        private static IEnumerable<PropertyInfo> GetParameterProperties(Type type)
        {
            return type?.GetProperties().Where(p => p.CanRead && p.SetMethod?.IsPublic == true && Attribute.IsDefined(p, typeof(QuasaniaPropertyAttribute)))
                ?? Enumerable.Empty<PropertyInfo>();
        }

        #endregion
    }
}
