using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using AutoMapper;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.DB.DAL;

namespace Quasania.Core.Classes
{
    /// <summary>
    /// The program's session: shared services (object mapper, database access lock) and the
    /// signed-in user's state (session guid, licence, subscription and admin flags).
    /// </summary>
    public partial class Session
    {
        #region Fields

        private static Session _instance;

        private static readonly object _syncRoot = new object();

        private IMapper _mapper;

        private DbContextFactory _dbContextFactory;

        #endregion

        #region Properties

        public static Session Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new Session();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Makes contexts on the settings database (by default the file in the user's application
        /// data folder).
        /// </summary>
        public DbContextFactory DbContextFactory
        {
            get => _dbContextFactory ??= new DbContextFactory();
            set => _dbContextFactory = value;
        }

        /// <summary>
        /// One database writer at a time.
        /// </summary>
        public static SemaphoreSlim DbSemaphoreSlim { get; } = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Maps with every AutoMapper Profile declared in Quasania.Core.
        /// </summary>
        public IMapper Mapper
        {
            get
            {
                if (_mapper == null)
                {
                    var configuration = new MapperConfiguration(cfg =>
                        cfg.AddProfiles(ProfileTypes().Select(type => (Profile)Activator.CreateInstance(type))));
                    _mapper = configuration.CreateMapper();
                }
                return _mapper;
            }
        }

        /// <summary>
        /// Sent with the sign-in and logout requests; renewed by NewGuid on each sign-in.
        /// </summary>
        public string SessionGuid { get; private set; }

        public string License { get; set; }

        public bool IsSubscribe { get; set; }

        public bool IsAdmin { get; set; }

        /// <summary>
        /// The terminal server's client (a ServerClient, made at start); its Token is the signed-in
        /// user's, which the data server's client sends too.
        /// </summary>
        public IServerApiClient ServerApiClient { get; set; }

        #endregion

        #region Constructor

        protected Session()
        {
            NewGuid();
        }

        #endregion

        #region Methods

        public void NewGuid()
        {
            SessionGuid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Finds a type by its full name in the loaded assemblies; null when none declares it.
        /// </summary>
        public static Type GetTypeByName(string fullName)
        {
            var type = Type.GetType(fullName);
            if (type != null)
            {
                return type;
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(fullName))
                .FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// The Profile classes of Quasania.Core. A type that cannot be loaded (the WPF-bound ones
        /// where WPF is absent) is passed over; no Profile depends on WPF.
        /// </summary>
        private static IEnumerable<Type> ProfileTypes()
        {
            Type[] types;
            try
            {
                types = typeof(Session).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            return types.Where(type => type != null && !type.IsAbstract && typeof(Profile).IsAssignableFrom(type));
        }

        #endregion
    }
}
