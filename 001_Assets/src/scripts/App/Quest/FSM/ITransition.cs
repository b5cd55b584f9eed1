// A state machine edge: the state it leads to, taken once its condition holds.
namespace Jallalio.FSM
{
    public interface ITransition
    {
        State To { get; }
        bool CanTransit();
    }
}
