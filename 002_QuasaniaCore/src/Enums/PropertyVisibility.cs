/*
 * Property visibility scopes; Everywhere is 0 and the default, and NotSetted is the last member.
 */
namespace Quasania.Core.Enums
{
    public enum PropertyVisibility
    {
        Everywhere,
        Executor,
        Validator,
        ShortValidator,
        Strategies,
        Optimizer,
        Instrument,
        NotSetted
    }
    
}
