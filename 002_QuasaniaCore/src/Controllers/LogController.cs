/*
 * Records timestamped log entries in a newest-first collection for bound views and, when
 * SystemOptions.LogInFile is on, also appends them to a text file. One shared instance guards both
 * the collection and the file writes with syncRoot, which is also registered with WPF so bindings
 * can read the list while other threads write to it. The file path is chosen once, when it is
 * first needed, either by Init or by the first write.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Quasania.Core.Annotations;
using Quasania.Core.Classes;

namespace Quasania.Core.Controllers;

public class LogController : INotifyPropertyChanged
{
    public ObservableCollection<LogMessage> LogList
    {
        get => logList;
        set => logList = value;
    }

    public OperationCommand ClearCommand
    {
        get => clearCommand;
        set => clearCommand = value;
    }
    
    public static LogController Instance
    {
        get => instance ?? (instance = new LogController());
    }
    
    private ObservableCollection<LogMessage> logList;
    
    private OperationCommand clearCommand;

    private static LogController instance;
    
    protected LogController()
    {
        LogList = new ObservableCollection<LogMessage>();
        // Clear and Print take this same lock, so changes made from any thread stay consistent
        // with what bindings read.
        BindingOperations.EnableCollectionSynchronization(LogList, syncRoot);
        
        ClearCommand = new OperationCommand(Clear);
    }
    
    private void Clear(object param)
    {
        lock (syncRoot)
        {
            LogList.Clear();
        }
    }

    public static void Clear()
    {
        Instance.Clear(null);
    }
    
    private readonly object syncRoot = new object();

    string logFilePath;
    
    public static void Print(string message, bool saveToFile = true)
    {
        lock (Instance.syncRoot)
        {
            var logMessage = new LogMessage
            {
                DateTime = DateTime.Now,
                Message = message
            };
        
            // Inserting at index 0 keeps the newest entry on top.
            Instance.LogList.Insert(0, logMessage);

            // The file write happens inside the same lock, so lines in the file follow the same
            // order as insertions into the list.
            if (saveToFile && SystemOptions.Instance.LogInFile)
            {
                Instance.EnsureLogFilePath();
                File.AppendAllText(Instance.logFilePath, logMessage + Environment.NewLine);
            }
        }
    }

    public static void Print(Exception exception)
    {
        // ToString includes the exception type, message and stack trace; a null exception throws
        // here.
        Print(exception.ToString());
    }

    public static void Print(string[] messages)
    {
        var tempMessages = new List<string>();
        
        foreach (var message in messages)
        {
            // Passing false adds the entry only to the list; the file receives the whole batch in
            // a single append below.
            Print(message, false);

            var logMessage = new LogMessage
            {
                DateTime = DateTime.Now,
                Message = message
            };
            
            tempMessages.Add(logMessage.ToString());
        }

        // This append runs inside the lock, so it does not overlap single Print writes from
        // other threads.
        lock (Instance.syncRoot)
        {
            if (SystemOptions.Instance.LogInFile)
            {
                Instance.EnsureLogFilePath();
                File.AppendAllLines(Instance.logFilePath, tempMessages);
            }
        }
    }

    public static void Init()
    {
        if (SystemOptions.Instance.LogInFile)
        {
            Instance.EnsureLogFilePath();
        }
    }
    
    void EnsureLogFilePath()
    {
        // A path that is already set is reused, so one instance writes all its entries to a single
        // file.
        if (!string.IsNullOrEmpty(logFilePath))
        {
            return;
        }

        var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\QUASANIA\\Logs\\";
        
        Directory.CreateDirectory(path);
        
        // The name embeds the time of the first call in year-month-day_hour-minute-second form, so
        // separate runs get separate files unless they start within the same second.
        var fileName = "Log_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".txt";

        logFilePath = Path.Combine(path, fileName);
    }
    
    public event PropertyChangedEventHandler PropertyChanged;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
