namespace Quasania.Core.DataProviders.Enums
{
    /// <summary>
    /// How an endpoint is authenticated; each API processor maps the values its exchange uses
    /// (public, API key header, signed query, token, ...).
    /// </summary>
    public enum EndpointSecurityType
    {
        None,
        NONE,
        Public,
        ApiKey,
        Api,
        ApiTimeStamp,
        ApiKeySignature,
        Signed,
        SignRequest,
        Private,
        Trade,
        Token,
        BasicAuth,
        Parameters,
        ConditionalStrong,
        Strong
    }
}
