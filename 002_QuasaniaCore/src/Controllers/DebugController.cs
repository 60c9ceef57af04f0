/*
 * Keeps an in-memory list of debug text lines for a bound view, with commands to clear the list
 * and to copy it to the clipboard. A single shared instance is created the first time Instance is
 * read, and it captures the SynchronizationContext of that thread. Every add and every clear is
 * posted to that context, so list changes run there rather than on the caller's thread. Each
 * change is followed by a change notification for DebugList.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using Quasania.Core.Classes;

namespace Quasania.Core.Controllers;

public class DebugController : INotifyPropertyChanged
{
    public ObservableCollection<string> DebugList
    {
        get => debugList;
        set => debugList = value;
    }

    public OperationCommand ClearCommand
    {
        get => clearCommand;
        set => clearCommand = value;
    }

    public OperationCommand CopyCommand
    {
        get => copyCommand;
        set => copyCommand = value;
    }
    
    public static DebugController Instance
    {
        get => instance ?? (instance = new DebugController());
    }
    
    private ObservableCollection<string> debugList;

    private OperationCommand clearCommand, copyCommand;
    
    private static DebugController instance;
    
    private readonly SynchronizationContext synchronizationContext;
    
    protected DebugController()
    {
        // The context is captured once, so Print and Clear calls from any thread marshal back to
        // the thread that first read Instance.
        synchronizationContext = SynchronizationContext.Current;
        
        DebugList = new ObservableCollection<string>();
        // Registers syncRoot so WPF bindings can read the collection safely; syncRoot already
        // holds an object here because field initializers run before the constructor body.
        BindingOperations.EnableCollectionSynchronization(DebugList, syncRoot);
        
        ClearCommand = new OperationCommand(Clear);
        // Reads the list directly on the calling thread and joins the entries with newlines, one
        // entry per line.
        CopyCommand = new OperationCommand(a => System.Windows.Forms.Clipboard.SetText(string.Join(Environment.NewLine, Instance.DebugList)));
    }

    public void Init()
    {
        
    }
    
    private static void Clear(object param)
    {
        // Clear returns at once; the list empties later, when the context runs the posted
        // callback.
        Instance.synchronizationContext.Post(x =>
        {
            Instance.DebugList.Clear();
            Instance.OnPropertyChanged(nameof(DebugList));
        }, null);
    }

    public static void Clear()
    {
        Clear(null);
    }
    
    private readonly object syncRoot = new object();

    public static void Print(string message)
    {
        // The closure captures the message, so Print returns before the entry appears in
        // DebugList.
        Instance.synchronizationContext.Post(a =>
        {
            Instance.DebugList.Add(message);
            Instance.OnPropertyChanged(nameof(DebugList));
        }, null);
    }

    public static void Print(string[] messages)
    {
        // Each element is posted separately, so a view sees the entries arrive one at a time.
        foreach (var message in messages)
        {
            Print(message);
        }
    }
    
    public event PropertyChangedEventHandler PropertyChanged;
    
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
