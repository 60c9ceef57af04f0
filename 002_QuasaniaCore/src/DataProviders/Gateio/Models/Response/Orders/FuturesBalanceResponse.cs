/*
 * Holds a futures account balance reply as Newtonsoft.Json deserializes it.
 * FuturesBalanceInformationResponse is the root: its available dictionary maps each JSON key to a
 * FuturesBalanceInformation, and each of those nests a History object under history. Properties
 * carry the exact snake_case JSON names, so no JsonProperty attributes are needed, and each one
 * only reads and writes its private backing field. Only available is converted to a double; every
 * other amount stays a string that the caller must parse.
 */
using Quasania.Core.DataProviders.Common.Converters;
using Newtonsoft.Json;
namespace Quasania.Core.DataProviders.GateIo.Models.Response.Orders;

/// <summary>
/// One balance entry; string members stay null and bool or int members stay false or zero when
/// their keys are absent from the payload.
/// </summary>
public class FuturesBalanceInformation
{
    /// <summary>
    /// _available is a double while the remaining amount fields are strings, matching the converter
    /// on its property.
    /// </summary>
    private double _available;
    private string _bonus;
    private string _crossAvailable;
    private string _crossInitialMargin;
    private string _crossMaintenanceMargin;
    private string _crossOrderMargin;
    private string _crossUnrealisedPnl;
    private string _currency;
    private bool _enableCredit;
    private bool _enableEvolvedClassic;
    private bool _enableNewDualMode;
    private History _history;
    private bool _inDualMode;
    private string _isolatedPositionMargin;
    private string _maintenanceMargin;
    private int _marginMode;
    private string _marginModeName;
    private string _orderMargin;
    private string _point;
    private string _positionInitialMargin;
    private string _positionMargin;
    private string _total;
    private string _unrealisedPnl;
    private int _updateId;
    private int _updateTime;
    private int _user;
    /// <summary>
    /// Read through StringToDoubleConverter into a double; it is the only amount in this class that
    /// is not left as text, so arithmetic on the other amounts needs explicit parsing first.
    /// </summary>
    [JsonConverter(typeof(StringToDoubleConverter))]
    public double available
    {
        get
        {
            return _available;
        }

        set
        {
            _available = value;
        }
    }
    public string bonus
    {
        get
        {
            return _bonus;
        }

        set
        {
            _bonus = value;
        }
    }
    public string cross_available
    {
        get
        {
            return _crossAvailable;
        }

        set
        {
            _crossAvailable = value;
        }
    }
    public string cross_initial_margin
    {
        get
        {
            return _crossInitialMargin;
        }

        set
        {
            _crossInitialMargin = value;
        }
    }
    public string cross_maintenance_margin
    {
        get
        {
            return _crossMaintenanceMargin;
        }

        set
        {
            _crossMaintenanceMargin = value;
        }
    }
    public string cross_order_margin
    {
        get
        {
            return _crossOrderMargin;
        }

        set
        {
            _crossOrderMargin = value;
        }
    }
    public string cross_unrealised_pnl
    {
        get
        {
            return _crossUnrealisedPnl;
        }

        set
        {
            _crossUnrealisedPnl = value;
        }
    }
    public string currency
    {
        get
        {
            return _currency;
        }

        set
        {
            _currency = value;
        }
    }
    public bool enable_credit
    {
        get
        {
            return _enableCredit;
        }

        set
        {
            _enableCredit = value;
        }
    }
    public bool enable_evolved_classic
    {
        get
        {
            return _enableEvolvedClassic;
        }

        set
        {
            _enableEvolvedClassic = value;
        }
    }
    public bool enable_new_dual_mode
    {
        get
        {
            return _enableNewDualMode;
        }

        set
        {
            _enableNewDualMode = value;
        }
    }
    /// <summary>
    /// Nested object read into the History type; it stays null if the entry has no history key, so
    /// check it before dereferencing.
    /// </summary>
    public History history
    {
        get
        {
            return _history;
        }

        set
        {
            _history = value;
        }
    }
    public bool in_dual_mode
    {
        get
        {
            return _inDualMode;
        }

        set
        {
            _inDualMode = value;
        }
    }
    public string isolated_position_margin
    {
        get
        {
            return _isolatedPositionMargin;
        }

        set
        {
            _isolatedPositionMargin = value;
        }
    }
    public string maintenance_margin
    {
        get
        {
            return _maintenanceMargin;
        }

        set
        {
            _maintenanceMargin = value;
        }
    }
    /// <summary>
    /// margin_mode arrives as a plain integer next to its textual margin_mode_name; the two are
    /// stored independently and nothing here checks that they agree.
    /// </summary>
    public int margin_mode
    {
        get
        {
            return _marginMode;
        }

        set
        {
            _marginMode = value;
        }
    }
    public string margin_mode_name
    {
        get
        {
            return _marginModeName;
        }

        set
        {
            _marginModeName = value;
        }
    }
    public string order_margin
    {
        get
        {
            return _orderMargin;
        }

        set
        {
            _orderMargin = value;
        }
    }
    public string point
    {
        get
        {
            return _point;
        }

        set
        {
            _point = value;
        }
    }
    public string position_initial_margin
    {
        get
        {
            return _positionInitialMargin;
        }

        set
        {
            _positionInitialMargin = value;
        }
    }
    public string position_margin
    {
        get
        {
            return _positionMargin;
        }

        set
        {
            _positionMargin = value;
        }
    }
    public string total
    {
        get
        {
            return _total;
        }

        set
        {
            _total = value;
        }
    }
    public string unrealised_pnl
    {
        get
        {
            return _unrealisedPnl;
        }

        set
        {
            _unrealisedPnl = value;
        }
    }
    public int update_id
    {
        get
        {
            return _updateId;
        }

        set
        {
            _updateId = value;
        }
    }
    /// <summary>
    /// update_time and update_id are kept as raw int values with no converter, unlike the DateTime
    /// timestamps of the order responses, so any conversion to a date is left to the caller.
    /// </summary>
    public int update_time
    {
        get
        {
            return _updateTime;
        }

        set
        {
            _updateTime = value;
        }
    }
    /// <summary>
    /// user is an int while the response wrapper's uid is a string, so matching the two requires a
    /// conversion.
    /// </summary>
    public int user
    {
        get
        {
            return _user;
        }

        set
        {
            _user = value;
        }
    }
}
/// <summary>
/// Per-entry breakdown of history figures, each kept as the unparsed string from the payload; no
/// member is converted or summed here.
/// </summary>
public class History
{
    private string _bonusDnw;
    private string _bonusOffset;
    private string _crossSettle;
    private string _dnw;
    private string _fee;
    private string _fund;
    private string _pnl;
    private string _pointDnw;
    private string _pointFee;
    private string _pointRefr;
    private string _refr;
    public string bonus_dnw
    {
        get
        {
            return _bonusDnw;
        }

        set
        {
            _bonusDnw = value;
        }
    }
    public string bonus_offset
    {
        get
        {
            return _bonusOffset;
        }

        set
        {
            _bonusOffset = value;
        }
    }
    public string cross_settle
    {
        get
        {
            return _crossSettle;
        }

        set
        {
            _crossSettle = value;
        }
    }
    public string dnw
    {
        get
        {
            return _dnw;
        }

        set
        {
            _dnw = value;
        }
    }
    public string fee
    {
        get
        {
            return _fee;
        }

        set
        {
            _fee = value;
        }
    }
    public string fund
    {
        get
        {
            return _fund;
        }

        set
        {
            _fund = value;
        }
    }
    public string pnl
    {
        get
        {
            return _pnl;
        }

        set
        {
            _pnl = value;
        }
    }
    public string point_dnw
    {
        get
        {
            return _pointDnw;
        }

        set
        {
            _pointDnw = value;
        }
    }
    public string point_fee
    {
        get
        {
            return _pointFee;
        }

        set
        {
            _pointFee = value;
        }
    }
    public string point_refr
    {
        get
        {
            return _pointRefr;
        }

        set
        {
            _pointRefr = value;
        }
    }
    public string refr
    {
        get
        {
            return _refr;
        }

        set
        {
            _refr = value;
        }
    }
}
/// <summary>
/// Root of the balance reply: a JSON object whose available member is itself an object keyed by
/// arbitrary strings, plus the account uid.
/// </summary>
public class FuturesBalanceInformationResponse
{
    /// <summary>
    /// Newtonsoft fills this dictionary with one FuturesBalanceInformation per property of the JSON
    /// available object, using each property name as the key. It stays null if the key is absent,
    /// so lookups need a null check first.
    /// </summary>
    private Dictionary<string, FuturesBalanceInformation> _available;
    private string _uid;
    public Dictionary<string, FuturesBalanceInformation> available
    {
        get
        {
            return _available;
        }

        set
        {
            _available = value;
        }
    }
    public string uid
    {
        get
        {
            return _uid;
        }

        set
        {
            _uid = value;
        }
    }
}
