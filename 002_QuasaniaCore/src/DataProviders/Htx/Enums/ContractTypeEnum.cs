namespace Quasania.Core.DataProviders.Htx.Enums;

/// <summary>
/// The contract types that HTX requests name by text.
/// </summary>
public class ContractTypeEnum
{
    public static readonly ContractTypeEnum Swap = new ContractTypeEnum("swap");

    private ContractTypeEnum(string value)
    {
        Value = value;
    }

    public string Value { get; }
}
