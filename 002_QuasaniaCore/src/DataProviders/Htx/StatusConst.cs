namespace Quasania.Core.DataProviders.Htx;

/// <summary>
/// The "status" of a successful HTX reply.
/// </summary>
public static class StatusConst
{
    public const string Ok = "ok";
}
