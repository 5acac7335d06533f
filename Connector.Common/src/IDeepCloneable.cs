/*
 * Contract for types that return an independent deep copy of themselves.
 */
namespace Connector.Common
{
    public interface IDeepCloneable<T>
    {
        T DeepClone();
    }
}
