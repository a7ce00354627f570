/*
 * Declares one parameterless Execute operation, which MapShortFOSQ implements.
 */
namespace Encore.BL.Entity
{
    public interface IExecute
    {
        void Execute();
    }
}
