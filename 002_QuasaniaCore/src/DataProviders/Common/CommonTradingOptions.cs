/*
 * Holds the order options for one instrument behind a WPF-bound trading form, raising
 * PropertyChanged whenever a value actually changes so bindings refresh. Init looks up the
 * instrument's connection in the session and resets time-in-force. It then loads the current
 * leverage if the connection is up, and shows either the margin control or the reduce-only and
 * leverage controls depending on the instrument's type. Editing follows IEditableObject: BeginEdit
 * snapshots a shallow copy, CancelEdit writes the snapshot back through the setters, and EndEdit
 * sends Leverage to the client. Init must run before EndEdit, and BeginEdit before CancelEdit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Quasania.Core.Classes;
using Quasania.Core.DataProviders.Common.Enums;
using Quasania.Core.DataProviders.Common.Interfaces;
using Quasania.Core.DataProviders.Interfaces;
using Quasania.Model.Model;
using System.Windows;

namespace Quasania.Core.DataProviders.Common;

public class CommonTradingOptions : ITradingOptions, INotifyPropertyChanged, IEditableObject
{
    private Visibility _reduceOnlyVisibility;
    public Visibility ReduceOnlyVisibility 
    {
    get => _reduceOnlyVisibility;
    set
        {
            // Each setter compares first, so assigning the current value raises no notification.
            if (value != _reduceOnlyVisibility)
            {
                _reduceOnlyVisibility = value;
                OnPropertyChanged(n.gtx(58786));
            }
        }
    }

    private bool _reduceOnly;
    public bool ReduceOnly 
    {
        get => _reduceOnly;
        set
        {
            if (value != _reduceOnly)
            {
                _reduceOnly = value;
                OnPropertyChanged(n.gtx(58758));
            }
        }
    }

    private Visibility _marginVisibility;
    public Visibility MarginVisibility 
    {
        get => _marginVisibility;
        set
        {
            if (value != _marginVisibility)
            {
                _marginVisibility = value;
                OnPropertyChanged(n.gtx(58771));
            }
        }
    }

    private bool _margin;
    public bool Margin 
    {
        get => _margin;
        set
        {
            if (value != _margin)
            {
                _margin = value;
                OnPropertyChanged(n.gtx(60002));
            }
        }
    }

    private bool _fillOrKill;
    public bool FillOrKill 
    {
        get => _fillOrKill;
        set
        {
            if (value != _fillOrKill)
            {
                _fillOrKill = value;
                OnPropertyChanged(n.gtx(60011));
            }
        }
    }

    private bool _postOnly;
    public bool PostOnly 
    {
        get => _postOnly;
        set
        {
            if (value != _postOnly)
            {
                _postOnly = value;

                // Turning post-only on forces good-till-specified-time and disables the selector;
                // turning it off only enables the selector again and leaves the last chosen value
                // in place.
                if (_postOnly)
                {
                    TimeInForce = TimeInForce.GoodTillSpecifiedTime;
                    TimeInForceEnabled = false;
                }
                else
                {
                    TimeInForceEnabled = true;
                }
                // Raised after the time-in-force changes, so listeners reacting to PostOnly
                // already see the forced TimeInForce and TimeInForceEnabled.
                OnPropertyChanged(n.gtx(60016));
            }
        }
    }

    /// <summary>
    /// The default choices for the selector do not include GoodTillSpecifiedTime, the value
    /// PostOnly forces.
    /// </summary>
    private List<TimeInForce> _timeInForces = new List<TimeInForce>(){TimeInForce.GoodTillUntilExpire, TimeInForce.ImmediateOrKill, TimeInForce.FillOrKill};
    public List<TimeInForce> TimeInForces 
    {
        get => _timeInForces;
        // Replacing the list raises no change notification.
        set => _timeInForces = value;
    }
    
    private TimeInForce _timeInForce;
    public TimeInForce TimeInForce 
    {
        get => _timeInForce;
        set
        {
            if (value != _timeInForce)
            {
                _timeInForce = value;
                OnPropertyChanged(n.gtx(60031));
            }
        }
    }
    
    private bool _timeInForceEnabled;
    public bool TimeInForceEnabled 
    {
        get => _timeInForceEnabled;
        set
        {
            if (value != _timeInForceEnabled)
            {
                _timeInForceEnabled = value;
                OnPropertyChanged(n.gtx(59979));
            }
        }
    }

    private int _leverage;
    public int Leverage 
    {
        get => _leverage;
        set
        {
            if (value != _leverage)
            {
                _leverage = value;
                OnPropertyChanged(n.gtx(59992));
            }
        }
    }

    private Visibility _leverageVisibility;
    public Visibility LeverageVisibility 
    {
        get => _leverageVisibility;
        set
        {
            if (value != _leverageVisibility)
            {
                _leverageVisibility = value;
                OnPropertyChanged(n.gtx(59943));
            }
        }
    }

    private IConnection _connection;
    public IConnection Connection 
    {
        get => _connection;
        // Plain setter with no notification; Init assigns it and EndEdit relies on it.
        set => _connection = value;
    }

    private Instrument _instrument;

    public CommonTradingOptions()
    {
    }

    public async Task Init(Instrument instrument)
    {
        _instrument = instrument;
        // The connection is resolved by the instrument's ConnectionId and kept for the leverage
        // calls here and in EndEdit.
        Connection = Session.Instance.GetConnection(instrument.ConnectionId);
        TimeInForceEnabled = true;
        // Time-in-force is reset on every Init, whatever the instance held before.
        TimeInForce = TimeInForce.GoodTillUntilExpire;

        // Leverage is only fetched while connected; otherwise it keeps its previous value, which
        // is 0 on a new instance.
        if (Connection.IsConnected)
        {
            var levarage = await Connection.Client.GetLeverage(instrument);
            Leverage = (int) levarage;
        }
        
        // Upper-casing makes the type check ignore case; the matching type shows only the margin
        // control, and every other type shows reduce-only and leverage instead.
        if (instrument.Type.ToUpper() == n.gtx(59956))
        {
            MarginVisibility = Visibility.Visible;
            ReduceOnlyVisibility = Visibility.Collapsed;
            LeverageVisibility = Visibility.Collapsed;
        }
        else
        {
            MarginVisibility = Visibility.Collapsed;
            ReduceOnlyVisibility = Visibility.Visible;
            LeverageVisibility = Visibility.Visible;
        }
    }

    private object _editBackup;
    public async void BeginEdit()
    {
        try
        {
            // MemberwiseClone is shallow, so the snapshot shares the TimeInForces list and
            // Connection with this object and only copies the value fields.
            _editBackup = this.MemberwiseClone();
        }
        catch (Exception e)
        {
        }
    }

    public void EndEdit()
    {
        // Only leverage goes to the client on commit; the other options stay local to this object.
        Connection.Client.ChangeInitialLeverage(_instrument, Leverage);
    }

    public void CancelEdit()
    {
        // Values go back through the setters so each real change raises a notification. PostOnly
        // is restored first because restoring it as true forces TimeInForce to
        // GoodTillSpecifiedTime, and the later TimeInForce line then puts the saved value back.
        CommonTradingOptions o = (CommonTradingOptions)_editBackup;

        PostOnly = o.PostOnly;
        ReduceOnly = o.ReduceOnly;
        ReduceOnlyVisibility = o.ReduceOnlyVisibility;
        FillOrKill = o.FillOrKill;
        Margin = o.Margin;
        MarginVisibility = o.MarginVisibility;
        TimeInForce = o.TimeInForce;
        Leverage = o.Leverage;
    }

    public void SetLeverage(int leverage)
    {
        // Goes through the property so bindings are notified.
        Leverage = leverage;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName supplies the caller's name only when no name is passed; the setters here
    /// always pass one explicitly.
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
